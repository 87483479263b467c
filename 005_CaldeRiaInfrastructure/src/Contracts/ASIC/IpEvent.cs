/*
 * Message carrying a device's IP address and MAC address as plain strings; neither value is parsed
 * or checked here, and either may be null.
 */
using ProtoBuf;
using System.Runtime.Serialization;

namespace CaldeRia.Infrastructure.Contracts.ASIC
{
    [DataContract]
    [ProtoContract]
    public class IpEvent
    {
        private string ip;
        private string mac;

        public IpEvent()
        {
        }

        [DataMember]
        [ProtoMember(1)]
        public string Ip
        {
            get { return ip; }
            set { ip = value; }
        }

        [DataMember]
        [ProtoMember(2)]
        public string Mac
        {
            get { return mac; }
            set { mac = value; }
        }
    }
}
