using System;
using System.Runtime.Serialization;
using CaldeRia.Infrastructure.Contracts.Devices;
using ProtoBuf;

namespace CaldeRia.Infrastructure.Contracts.Miner
{
    /// <summary>
    /// A user given name for one device (type and id) of a miner.
    /// </summary>
    [Serializable]
    [DataContract]
    [ProtoContract]
    public class DeviceName
    {
        [DataMember]
        [ProtoMember(1)]
        public DeviceType Type { get; set; }

        [DataMember]
        [ProtoMember(2)]
        public int ID { get; set; }

        [DataMember]
        [ProtoMember(3)]
        public string Name { get; set; }
    }
}
