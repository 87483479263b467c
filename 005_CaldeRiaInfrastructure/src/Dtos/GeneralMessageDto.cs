/*
 * Protobuf envelope that wraps a single MessageBase as field 1 through a plain backing field, with
 * no logic of its own.
 */
namespace CaldeRia.Infrastructure.Dtos
{
    using Contracts.Messages;
    using ProtoBuf;

    [ProtoContract]
    public class GeneralMessageDto
    {
        private MessageBase message;

        public GeneralMessageDto()
        { }

        [ProtoMember(1)]
        public MessageBase Message
        {
            get => message;
            set => message = value;
        }
    }
}
