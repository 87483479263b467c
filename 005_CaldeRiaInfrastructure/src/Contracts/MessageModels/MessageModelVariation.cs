/*
 * A recipient and body pair that is serialized only through protobuf, with To as tag 1 and Body as
 * tag 2.
 */
using CaldeRia.Infrastructure.Entities;
using ProtoBuf;

namespace CaldeRia.Infrastructure.Contracts.MessageModels
{
    [ProtoContract]
    public class MessageModelVariation
    {
        public MessageModelVariation()
        {

        }

        public MessageModelVariation(string to, string body)
        {
            To = to;
            Body = body;
        }

        [ProtoMember(1)]
        public string To { get; set; }
        [ProtoMember(2)]
        public string Body { get; set; }
    }
}
