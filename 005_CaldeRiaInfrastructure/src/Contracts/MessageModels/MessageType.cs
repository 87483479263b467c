/*
 * Channel kinds numbered 0 to 4, with None as 0. Another MessageType exists in the Messages
 * namespace, so references need the right namespace.
 */
namespace CaldeRia.Infrastructure.Contracts.MessageModels
{
    [global::ProtoBuf.ProtoContract]
    public enum MessageType
    {
        [global::ProtoBuf.ProtoEnum]
        None = 0,
        [global::ProtoBuf.ProtoEnum]
        Mail = 1,
        [global::ProtoBuf.ProtoEnum]
        Sms = 2,
        [global::ProtoBuf.ProtoEnum]
        Webhook = 3,
        [global::ProtoBuf.ProtoEnum]
        Telegram = 4
    }
}
