using System.Runtime.Serialization;
using ProtoBuf;

namespace CaldeRia.Infrastructure.Contracts.Status
{
    /// <summary>
    /// One coin the mining software reports it is mining.
    /// </summary>
    [DataContract]
    [ProtoContract]
    public class CoinStatus
    {
        [DataMember]
        [ProtoMember(1)]
        public string Coin { get; set; }

        [DataMember]
        [ProtoMember(2)]
        public string Algorithm { get; set; }
    }
}
