/*
 * Serializable pair of a miner id and a raw byte payload for DataContract, binary and protobuf
 * use. Data can be null and has no size check.
 */
namespace CaldeRia.Infrastructure.Dtos
{
    using System.Runtime.Serialization;
    using ProtoBuf;

    [System.Serializable]
    [DataContract]
    [ProtoContract]
    public class RemoteWebRequestDto
    {
        public RemoteWebRequestDto()
        { }

        [DataMember]
        [ProtoMember(1)]
        public int MinerId { get; set; }

        [DataMember]
        [ProtoMember(2)]
        public byte[] Data { get; set; }
    }
}
