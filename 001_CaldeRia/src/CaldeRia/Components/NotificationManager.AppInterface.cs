using System;
using System.Collections.Generic;
using System.Linq;
using CaldeRia.App.Shared.Account;
using CaldeRia.App.Shared.Intelligence;
using CaldeRia.App.Shared.Intelligence.Rules;
using CaldeRia.App.Shared.Notifications;
using CaldeRia.App.Shared.Settings;
using CaldeRia.Infrastructure.Contracts.Notifications;
using GARVARO.Infrastructure;

namespace CaldeRia.Components
{
    /// <summary>
    /// The notification manager as the app layer calls it (INotificationManager), on the members
    /// above.
    /// </summary>
    internal sealed partial class NotificationManager
    {
        public event EventHandler NotificationUpdated
        {
            add { AddHandler(value); }
            remove { RemoveHandler(value); }
        }

        public void Acknowledge(int notificationId, UserGroup userGroup)
        {
            AcknowledgeById(notificationId);
        }

        public void Acknowledge(List<Notification> notificationList, UserGroup userGroup = null)
        {
            AcknowledgeList(notificationList);
        }

        public void AcknowledgeAll(UserGroup userGroup = null)
        {
            AcknowledgeForUser(userGroup);
        }

        /// <summary> Publish raises the change event once; with preventUpdateEvent the caller raises it through TriggerUpdated. </summary>
        public void Add(Notification notification, bool preventUpdateEvent = false)
        {
            Publish(notification);
        }

        public void Clear(int notificationId, UserGroup userGroup)
        {
            ClearById(notificationId);
        }

        public void Clear(List<Notification> notificationList, UserGroup userGroup = null)
        {
            HashSet<int> minerIds = CollectMinerIds(notificationList);
            lock (notificationLock)
            {
                PersistentConfig<ConfigData>.Data.NotificationList.RemoveAll(n => notificationList.Contains(n));
            }
            RaiseNotificationsChanged();
            AppContext.Instance.EventTriggerService.Trigger(EventTriggerType.NotificationClear, minerIds);
        }

        public void ClearAll(UserGroup userGroup = null)
        {
            ClearForUser(userGroup);
        }

        public List<Notification> GetList()
        {
            return GetNotifications();
        }

        public List<Notification> GetListSorted()
        {
            return GetSortedNotifications();
        }

        public List<Notification> GetListSortedByMiner(int minerId)
        {
            return GetSortedNotifications().FindAll(n => n.MinerID == minerId);
        }

        public bool HasUnacknowledgedNotifications(int filterMinerId = 0)
        {
            return filterMinerId == 0 ? HasNotifications() : GetNotifications().Exists(n => !n.IsAcknowledged && n.MinerID == filterMinerId);
        }

        public bool HasUnacknowledgedWarningNotifications(int filterMinerId = 0)
        {
            return filterMinerId == 0 ? HasUnacknowledgedWarnings() : GetNotifications().Exists(n => !n.IsAcknowledged && n.Type == NotificationType.Warning && n.MinerID == filterMinerId);
        }

        public void TriggerUpdated()
        {
            RaiseNotificationsChanged();
        }
    }

    /// <summary> The channels a notification goes out on, by its type and the notification settings. </summary>
    internal static class NotificationChannels
    {
        public static bool CanSendMail(this Notification notification)
        {
            var settings = PersistentConfig<ConfigData>.Data.NotificationSettings;
            return (notification.Type == NotificationType.Info && settings.InfoSendMail) || (notification.Type == NotificationType.Warning && settings.WarningSendMail);
        }

        public static bool CanSendSms(this Notification notification)
        {
            var settings = PersistentConfig<ConfigData>.Data.NotificationSettings;
            return (notification.Type == NotificationType.Info && settings.InfoSendSms) || (notification.Type == NotificationType.Warning && settings.WarningSendSms);
        }

        public static bool CanSendTelegram(this Notification notification)
        {
            var settings = PersistentConfig<ConfigData>.Data.NotificationSettings;
            return (notification.Type == NotificationType.Info && settings.InfoSendTelegram) || (notification.Type == NotificationType.Warning && settings.WarningSendTelegram);
        }

        public static bool CanSendWebhook(this Notification notification)
        {
            var settings = PersistentConfig<ConfigData>.Data.NotificationSettings;
            return (notification.Type == NotificationType.Info && settings.InfoSendWebhook) || (notification.Type == NotificationType.Warning && settings.WarningSendWebhook);
        }
    }
}
