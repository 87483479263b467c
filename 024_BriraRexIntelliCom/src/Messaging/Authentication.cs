/*
 * Carries a user name and password as a protobuf message, with fields numbered 1 and 2.
 */
using ProtoBuf;

namespace BriraRex.IntelliCom.Messaging
{
    [ProtoContract]
    public class Authentication
    {
        [ProtoMember(1)]
        public string User { get; set; }

        [ProtoMember(2)]
        public string Password { get; set; }
    }
}
