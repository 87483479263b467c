/*
 * Message delivery channels; the Type-prefixed names and Generic are aliases holding earlier
 * members' values.
 */
namespace CaldeRia.Infrastructure.Cloud.MessageModels
{
    public enum MessageType
    {
        None,
        Mail,
        Sms,
        Webhook,
        Telegram,
        TypeEmail = Mail,
        TypeSms = Sms,
        TypeWebhook = Webhook,
        TypeTelegram = Telegram,
        Generic = Webhook
    }
}
