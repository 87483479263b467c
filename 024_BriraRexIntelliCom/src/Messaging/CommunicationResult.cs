/*
 * Reports the outcome of a communication as a protobuf message, with a status code in field 1 and
 * an optional description in field 2. Only StatusCode.Ok counts as success in IsStatusOk.
 */
using ProtoBuf;

namespace BriraRex.IntelliCom.Messaging
{
    [ProtoContract]
    public class CommunicationResult
    {
        public CommunicationResult()
        {
        }

        public CommunicationResult(StatusCode code)
        {
            StatusCode = code;
        }

        public CommunicationResult(StatusCode code, string description)
        {
            StatusCode = code;
            Description = description;
        }

        [ProtoMember(1)]
        public StatusCode StatusCode { get; set; }

        [ProtoMember(2)]
        public string Description { get; set; }

        public bool IsStatusOk()
        {
            return StatusCode == StatusCode.Ok;
        }
    }
}
