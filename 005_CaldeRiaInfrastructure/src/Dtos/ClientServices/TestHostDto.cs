/*
 * Protobuf contract for testing a connection to a host: host name, protocol version, password and
 * operation timeout.
 */
using ProtoBuf;
using CaldeRia.Infrastructure.Entities;

namespace CaldeRia.Infrastructure.Dtos.ClientServices
{
    [ProtoContract]
    public sealed class TestHostDto
    {
        public TestHostDto()
        {

        }

        [ProtoMember(1)]
        public string HostName { get; set; }

        [ProtoMember(2)]
        public ProtocolVersion ProtocolVersion { get; set; }

        /// <summary>
        /// The password is sent as a plain string field in this contract.
        /// </summary>
        [ProtoMember(3)]
        public string Password { get; set; }

        [ProtoMember(4)]
        public int OperationTimeout { get; set; }
    }
}
