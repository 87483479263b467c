using System.Collections.Generic;
using CaldeRia.App.Shared.Intelligence.Notifications;
using CaldeRia.Infrastructure.Contracts.MessageModels;
using CaldeRia.Infrastructure.Contracts.Miner;

namespace CaldeRia.Components
{
    /// <summary>
    /// Sends a message on its channel through the program's message service (mail and Telegram through the
    /// cloud account, webhooks over HTTP).
    /// </summary>
    public class NotificationChannelManager : INotificationChannelManager
    {
        public bool Send(MessageType type, string to, string body, string subject = null, INotificationProperties properties = null, MinerBase miner = null, bool isTestMessage = false,
            List<MessageModelVariation> messageVariations = null, List<MinerBase> allMiners = null)
        {
            return AppContext.Instance.CaldeRiaCloudService.SendMessageAsync((Infrastructure.Cloud.MessageModels.MessageType)type, to, body, subject, null, miner).Result;
        }
    }
}
