/*
 * Pairs a recipient string with a message body, which can be set through the two-argument
 * constructor or later.
 */
namespace CaldeRia.Infrastructure.Cloud.MessageModels
{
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

        public string To { get; set; }
        public string Body { get; set; }
    }
}
