using System;
using System.Net;
using System.Threading.Tasks;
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
        /// <summary> Returns whether the message went out. </summary>
        public Task<bool> SendMessageAsync(MessageType type, string to, string text, string subject, string method, MinerBase miner)
        {
            if (type == MessageType.Webhook)
            {
                return Task.Run(() => SendWebRequest(to, text, method));
            }

            // The address of the cloud's message service is not in the sources, so these
            // channels only log what they would send.
            Logger.LogWarning("Message not sent, no cloud message service: " + type + " " + (subject ?? string.Empty) + " " + text);
            return Task.FromResult(false);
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
