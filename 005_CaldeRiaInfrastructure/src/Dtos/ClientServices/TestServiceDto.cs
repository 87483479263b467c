/*
 * Protobuf message carrying a host ID and a password string under tags 1 and 2; the tag numbers,
 * not the property names, identify the fields on the wire.
 */
using ProtoBuf;

namespace CaldeRia.Infrastructure.Dtos.ClientServices
{
    [ProtoContract]
    public sealed class TestServiceDto
    {
        private  int _hostId;
        private  string _password;

        public TestServiceDto()
        {

        }

        [ProtoMember(1)]
        public int HostId
        {
            get => _hostId;
            set => _hostId = value;
        }

        [ProtoMember(2)]
        public string Password
        {
            get => _password;
            set => _password = value;
        }
    }
}
