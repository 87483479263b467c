/*
 * DataContract and protobuf record of one miner entry for a host, with hostname, IsRemove flag,
 * MAC address and ASIC hardware type in fields 1 to 5. Unlike AutoDiscoveredHost, it is not marked
 * Serializable and has only a parameterless constructor, so every value is set through properties.
 */
namespace CaldeRia.Infrastructure.Entities
{
    using System.Runtime.Serialization;
    using Contracts.Miner;
    using ProtoBuf;

    [DataContract]
    [ProtoContract]
    public class AutoDiscoveryMiner
    {
        private int hostId;
        private string hostname;
        /// <summary>
        /// IsRemove is false unless set, which is also the value left after deserializing a message
        /// that omits field 3.
        /// </summary>
        private bool isRemove;
        private string macAddress;
        private AsicHardwareType asicHardware;

        public AutoDiscoveryMiner()
        { }

        [DataMember]
        [ProtoMember(1)]
        public int HostId
        {
            get => hostId;
            set => hostId = value;
        }

        [DataMember]
        [ProtoMember(2)]
        public string Hostname
        {
            get => hostname;
            set => hostname = value;
        }

        [DataMember]
        [ProtoMember(3)]
        public bool IsRemove
        {
            get => isRemove;
            set => isRemove = value;
        }

        [DataMember]
        [ProtoMember(4)]
        public string MacAddress
        {
            get => macAddress;
            set => macAddress = value;
        }

        [DataMember]
        [ProtoMember(5)]
        public AsicHardwareType AsicHardware
        {
            get => asicHardware;
            set => asicHardware = value;
        }
    }
}
