/*
 * Wraps one byte array so it can pass through binary, DataContract or protobuf-net serialization.
 * Data is null until set.
 */
namespace CaldeRia.Infrastructure.Dtos
{
    using System;
    using System.Runtime.Serialization;

    using ProtoBuf;

    [Serializable]
    [DataContract()]
    [ProtoContract()]
    public class ByteDto
    {
        public ByteDto()
        {
        }

        [DataMember()]
        [ProtoMember(1)]
        public byte[] Data { get; set; }
    }
}
