/*
 * Serializable record of one host, with its hostname, MAC address and ASIC hardware type, for
 * DataContract, binary and protobuf use.
 */
namespace CaldeRia.Infrastructure.Entities.AutoDiscovery
{
    using System;
    using System.Runtime.Serialization;
    using Contracts.Miner;
    using ProtoBuf;

    [Serializable]
    [DataContract]
    [ProtoContract]
    public class AutoDiscoveredHost
    {
        public AutoDiscoveredHost()
        { }

        /// <summary>
        /// Only hostname is required. For example, new AutoDiscoveredHost("x") leaves MacAddress
        /// null and sets AsicHardware to AsicHardwareType.None.
        /// </summary>
        public AutoDiscoveredHost(
            string hostname,
            string macAddress = null,
            AsicHardwareType asicHardware = AsicHardwareType.None)
        {
            Hostname = hostname;
            MacAddress = macAddress;
            AsicHardware = asicHardware;
        }

        [DataMember]
        [ProtoMember(1)]
        public string Hostname { get; set; }

        [DataMember]
        [ProtoMember(2)]
        public string MacAddress { get; set; }

        [DataMember]
        [ProtoMember(3)]
        public AsicHardwareType AsicHardware { get; set; }
    }
}
