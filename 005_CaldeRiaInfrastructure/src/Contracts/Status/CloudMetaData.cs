using System.Runtime.Serialization;
using ProtoBuf;

namespace CaldeRia.Infrastructure.Contracts.Status
{
    /// <summary>
    /// What the cloud relay reports about a cloud connected miner; null until the relay has sent it.
    /// </summary>
    [DataContract]
    [ProtoContract]
    public class CloudMetaData
    {
        [DataMember]
        [ProtoMember(1)]
        public string CloudId { get; set; }
    }
}
