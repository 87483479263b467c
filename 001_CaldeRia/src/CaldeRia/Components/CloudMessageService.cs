using System;
using System.Net;
using System.Threading.Tasks;
using CaldeRia.App.Shared.Cloud;
using CaldeRia.Infrastructure.Cloud.MessageModels;
using CaldeRia.Infrastructure.Contracts.Miner;
using GARVARO.Infrastructure;
using GARVARO.Infrastructure.Utils;

namespace CaldeRia.Components
{
    /// <summary>
    /// Sends the program's messages: webhooks as HTTP requests to their address, mail, SMS and
    /// Telegram through the cloud account the program is paired with.
    /// </summary>
    public class CloudMessageService
    {
        /// <summary> The cloud's message service, under the cloud service's base URL (the /proxy= switch). </summary>
        public static string MessageUrl => ClientServerConstants.CloudBaseUrl + "/cloud/message";

        /// <summary> Returns whether the message went out (mail, SMS, Telegram: whether the cloud queue took it). </summary>
        public Task<bool> SendMessageAsync(MessageType type, string to, string text, string subject, string method, MinerBase miner)
        {
            if (type == MessageType.Webhook)
            {
                return Task.Run(() => SendWebRequest(to, text, method));
            }

            // The cloud manager's request queue posts the message with the account's e-mail and
            // password; it refuses it when the program has no cloud account.
            var message = new MessageModel { Type = type, To = to, Subject = subject, Body = text };
            ICloudManager cloud = ObjectContainer.Get<ICloudManager>();
            return Task.FromResult(cloud != null && cloud.AddLambdaRequest(new LambdaRequest(MessageUrl, message)));
        }

        private static bool SendWebRequest(string url, string body, string method)
        {
            if (string.IsNullOrEmpty(url))
                return false;
            try
            {
                using (var client = new WebClient())
                {
                    string effectiveUrl = WebHelper.GetEffectiveUrl(url);
                    if (string.Equals(method, "GET", StringComparison.OrdinalIgnoreCase))
                        client.DownloadString(effectiveUrl);
                    else
                        client.UploadString(effectiveUrl, string.IsNullOrEmpty(method) ? "POST" : method, body ?? string.Empty);
                }
                return true;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex, true, "Webhook " + url);
                return false;
            }
        }
    }
}
