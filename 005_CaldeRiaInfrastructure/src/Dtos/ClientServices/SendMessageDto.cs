/*
 * Protobuf contract for an outgoing message: its type, recipient, subject, body, a test flag, a
 * related miner id and message variations.
 */
using System.Collections.Generic;
using CaldeRia.Infrastructure.Contracts.MessageModels;
using ProtoBuf;

namespace CaldeRia.Infrastructure.Dtos.ClientServices
{
    [ProtoContract]
    public sealed class SendMessageDto
    {
        public SendMessageDto()
        {

        }

        [ProtoMember(1)]
        public MessageType MessageType { get; set; }

        [ProtoMember(2)]
        public string To { get; set; }

        [ProtoMember(3)]
        public string Body { get; set; }

        [ProtoMember(4)]
        public string Subject { get; set; }

        [ProtoMember(5)]
        public bool IsTestMessage { get; set; }

        [ProtoMember(6)]
        public int MinerId { get; set; }

        /// <summary>
        /// The variations travel as a repeated field of MessageModelVariation, so that type also
        /// needs a protobuf contract.
        /// </summary>
        [ProtoMember(7)]
        public List<MessageModelVariation> MessageVariations { get; set; }
    }
}
