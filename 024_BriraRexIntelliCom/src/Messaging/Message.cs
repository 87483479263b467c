using System.Threading;
using BriraRex.IntelliCom.Serialize;
using ProtoBuf;

namespace BriraRex.IntelliCom.Messaging
{
    /// <summary>
    /// A command, reply or event: the header and its content. The content is kept as an object
    /// when sending and as protobuf bytes when received, until GetContent asks for its type.
    /// </summary>
    [ProtoContract]
    public class Message
    {
        public const string PingCommand = "Ping";

        private static int lastId;

        private object content;

        public Message()
        {
        }

        private Message(MessageHeader header, object content)
        {
            Header = header;
            this.content = content;
            if (content != null)
            {
                Data = ProtoBufferSerializer.Serialize(content);
            }
        }

        [ProtoMember(1)]
        public MessageHeader Header { get; set; }

        /// <summary>
        /// The serialized content; null when the message has none.
        /// </summary>
        [ProtoMember(2)]
        public byte[] Data { get; set; }

        public static Message CreateCommand(string name, object content = null)
        {
            return new Message(new MessageHeader { Id = NextId(), Name = name, MessageType = MessageType.Command }, content);
        }

        public static Message CreateEvent(string name, object content = null)
        {
            return new Message(new MessageHeader { Id = NextId(), Name = name, MessageType = MessageType.Event }, content);
        }

        public static Message CreateReply(MessageHeader header, StatusCode statusCode)
        {
            return CreateReply(header, new CommunicationResult(statusCode));
        }

        public static Message CreateReply(MessageHeader header, CommunicationResult result, object content = null)
        {
            return new Message(new MessageHeader { Id = header.Id, Name = header.Name, MessageType = MessageType.Reply, Result = result }, content);
        }

        /// <summary>
        /// An Ok reply carrying content.
        /// </summary>
        public static Message CreateReply(MessageHeader header, object content)
        {
            return CreateReply(header, new CommunicationResult(StatusCode.Ok), content);
        }

        /// <summary>
        /// A copy of the message under a new ID, for sending the same content to another channel.
        /// </summary>
        public static Message CreateNextMessage(Message message)
        {
            var header = message.Header;
            return new Message
            {
                Header = new MessageHeader { Id = NextId(), Name = header.Name, MessageType = header.MessageType, Result = header.Result },
                content = message.content,
                Data = message.Data
            };
        }

        /// <summary>
        /// Returns the content as T, or the default of T when the message has none.
        /// </summary>
        public T GetContent<T>()
        {
            if (content is T)
            {
                return (T)content;
            }
            if (Data == null)
            {
                return default(T);
            }
            T value = ProtoBufferSerializer.Deserialize<T>(Data, 0, Data.Length);
            content = value;
            return value;
        }

        private static int NextId()
        {
            return Interlocked.Increment(ref lastId);
        }

        public override string ToString()
        {
            return Header == null ? base.ToString() : Header.ToString();
        }
    }
}
