/*
 * Protobuf contract that carries one long Size value, tag 1, as history database metadata.
 */
using ProtoBuf;

namespace CaldeRia.Infrastructure.Dtos.ClientServices.History
{
    [ProtoContract]
    public sealed class DatabaseMetadata
    {
        public DatabaseMetadata()
        {

        }

        [ProtoMember(1)]
        public long Size { get; set; }
    }
}
