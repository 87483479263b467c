using System;
using System.Runtime.Serialization;
using ProtoBuf;

namespace CaldeRia.Infrastructure.Contracts.Status
{
    /// <summary>
    /// One fan of an ASIC with its position and speed.
    /// </summary>
    [Serializable]
    [DataContract]
    [ProtoContract]
    public class AsicFan
    {
        [DataMember]
        [ProtoMember(1)]
        public AsicFanType Type { get; set; }

        [DataMember]
        [ProtoMember(2)]
        public int Rpm { get; set; }
    }
}
