/*
 * Pairs a miner ID with a hostname for DataContract and protobuf serialization; Clone returns a
 * new instance holding the same ID and hostname string.
 */
using ProtoBuf;
using System;
using System.Runtime.Serialization;

namespace CaldeRia.Infrastructure.Contracts.Miner
{
    [Serializable]
    [DataContract]
    [ProtoContract]
    public class HostnamePerMiner : ICloneable
    {
        public HostnamePerMiner()
        {
        }

        [DataMember]
        [ProtoMember(1)]
        public int ID { get; set; }

        [DataMember]
        [ProtoMember(2)]
        public string Hostname { get; set; }

        public object Clone()
        {
            return new HostnamePerMiner() { ID = this.ID, Hostname = this.Hostname };
        }
    }
}
