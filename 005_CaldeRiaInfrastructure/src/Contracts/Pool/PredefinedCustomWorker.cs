/*
 * Holds, for one online service type, whether a custom worker name is used and which name. It
 * carries [Serializable] and a parameterless constructor for serializers, but no DataContract or
 * protobuf tags.
 */
using System;
using CaldeRia.Infrastructure.Intelligence;
using ProtoBuf;

namespace CaldeRia.Infrastructure.Contracts.Pool
{
    [Serializable]
    public class PredefinedCustomWorker : ICloneable
    {
        /// <remarks >
        /// Required for serialization
        /// </remarks>
        public PredefinedCustomWorker()
        {
            
        }

        public PredefinedCustomWorker(OnlineServiceType serviceType, bool useCustom, string worker)
        {
            ServiceType = serviceType;
            UseCustom = useCustom;
            Worker = worker;
        }

        public OnlineServiceType ServiceType { get; set; }

        public bool UseCustom { get; set; }

        public string Worker { get; set; }

        #region ICloneable Members

        public object Clone()
        {
            // All three values are enums, bools or strings, so the new instance shares nothing
            // mutable with this one.
            return new PredefinedCustomWorker(ServiceType, UseCustom, Worker);
        }

        #endregion
    }
}
