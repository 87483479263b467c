/*
 * Contract for the notification list. It adds, acknowledges and clears notifications, optionally
 * scoped to a UserGroup. It also returns sorted lists, reports unacknowledged state and raises
 * NotificationUpdated.
 */
using CaldeRia.App.Shared.Account;
using CaldeRia.App.Shared.Notifications;
using System;
using System.Collections.Generic;

namespace CaldeRia.App.Shared.Intelligence
{
    public interface INotificationManager
    {
        event EventHandler NotificationUpdated;        

        /// <summary>
        /// The Acknowledge and Clear overloads that take an id require a UserGroup. The list and
        /// All overloads make the group optional, with null as the default.
        /// </summary>
        void Acknowledge(int notificationId, UserGroup userGroup);
        void Acknowledge(List<Notification> notificationList, UserGroup userGroup = null);
        void Acknowledge(Notification notification);
        void AcknowledgeAll(UserGroup userGroup = null);
        /// <summary>
        /// preventUpdateEvent is optional and defaults to false.
        /// </summary>
        void Add(Notification notification, bool preventUpdateEvent = false);
        void Clear(int notificationId, UserGroup userGroup);
        void Clear(List<Notification> notificationList, UserGroup userGroup = null);
        void ClearAll(UserGroup userGroup = null);
        List<Notification> GetList();
        List<Notification> GetListSorted();
        List<Notification> GetListSortedByMiner(int minerId);
        /// <summary>
        /// Both unacknowledged checks default filterMinerId to 0 when the caller gives no miner
        /// filter.
        /// </summary>
        bool HasUnacknowledgedNotifications(int filterMinerId = 0);
        bool HasUnacknowledgedWarningNotifications(int filterMinerId = 0);
        void TriggerUpdated();
    }
}
