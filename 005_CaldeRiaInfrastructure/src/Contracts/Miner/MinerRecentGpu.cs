using System;
using System.Runtime.Serialization;
using ProtoBuf;

namespace CaldeRia.Infrastructure.Contracts.Miner
{
    /// <summary>
    /// A GPU a managed miner has recently mined with.
    /// </summary>
    [Serializable]
    [DataContract]
    [ProtoContract]
    public class MinerRecentGpu : ICloneable
    {
        [DataMember]
        [ProtoMember(1)]
        public int ID { get; set; }

        [DataMember]
        [ProtoMember(2)]
        public string Name { get; set; }

        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
