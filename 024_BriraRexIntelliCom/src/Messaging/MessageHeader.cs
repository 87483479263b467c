using ProtoBuf;

namespace BriraRex.IntelliCom.Messaging
{
    /// <summary>
    /// Identifies a message: a reply carries the ID and name of its command, and the result.
    /// </summary>
    [ProtoContract]
    public class MessageHeader
    {
        [ProtoMember(1)]
        public int Id { get; set; }

        [ProtoMember(2)]
        public string Name { get; set; }

        [ProtoMember(3)]
        public MessageType MessageType { get; set; }

        /// <summary>
        /// Set on replies only.
        /// </summary>
        [ProtoMember(4)]
        public CommunicationResult Result { get; set; }

        /// <summary>
        /// A reply is OK when its result is Ok; commands and events carry no result and count as OK.
        /// </summary>
        public bool IsStatusOk()
        {
            return Result == null || Result.IsStatusOk();
        }

        public override string ToString()
        {
            return string.Format("{0} {1} (id={2}){3}", MessageType, Name, Id,
                Result == null ? string.Empty : " " + Result.StatusCode + (Result.Description == null ? string.Empty : ": " + Result.Description));
        }
    }
}
