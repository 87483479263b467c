using CaldeRia.App.Shared.Intelligence.Notifications;
using CaldeRia.App.Shared.Notifications;
using CaldeRia.Infrastructure.Contracts.MessageModels;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.Notifications;
using CaldeRia.ScriptInterface;
using GARVARO.Infrastructure;

namespace CaldeRia.App.Shared.Intelligence.Scripting.Providers
{
    /// <summary>
    /// Notifications of scripts go to the notification manager; mail and Telegram to the channel manager.
    /// </summary>
    public class NotificationProvider : INotificationProvider
    {
        public void AddInformation(string source, string description, bool notifyOnce, IMinerBase miner = null, bool preventUpdateEvent = false)
        {
            ObjectContainer.Get<INotificationManager>().Add(new Notification(NotificationType.Info, source, description, notifyOnce, miner as MinerBase), preventUpdateEvent);
        }

        public void AddWarning(string source, string description, bool notifyOnce, IMinerBase miner = null)
        {
            ObjectContainer.Get<INotificationManager>().Add(new Notification(NotificationType.Warning, source, description, notifyOnce, miner as MinerBase));
        }

        public void TriggerUpdated()
        {
            ObjectContainer.Get<INotificationManager>().TriggerUpdated();
        }

        public void SendMail(string to, string subject, string message)
        {
            ObjectContainer.Get<INotificationChannelManager>().Send(MessageType.Mail, to, message, subject);
        }

        public void SendTelegram(string message, string group = null)
        {
            ObjectContainer.Get<INotificationChannelManager>().Send(MessageType.Telegram, group, message);
        }
    }
}
