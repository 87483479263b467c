/*
 * Keeps the application's notification list, held in
 * PersistentConfig<ConfigData>.Data.NotificationList, and lets callers publish, read, acknowledge
 * and clear entries. Publish filters out repeats. AddNotification then numbers each entry from a
 * shared counter, expands placeholders and appends the entry under notificationLock. It also
 * starts background sends by mail, SMS, Telegram or webhook through the cloud service. The
 * acknowledge and clear methods mark or remove entries, raise the change event on the main form's
 * thread and fire an event trigger with the affected miner IDs, while readers get copies of the
 * list taken under the same lock.
 */
using CaldeRia.Components.Intelligence;
using CaldeRia.Entities;
using CaldeRia.App.Shared.Settings;
using CaldeRia.Infrastructure;
using CaldeRia.Infrastructure.Cloud.MessageModels;
using CaldeRia.Infrastructure.Contracts.Miner;
using GARVARO.Infrastructure;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using CaldeRia.Entities.Settings;
using CaldeRia.App.Shared.Account;
using CaldeRia.App.Shared.Notifications;
using CaldeRia.App.Shared.Intelligence.Rules;
using CaldeRia.Infrastructure.Contracts.MinerGroup;
using CaldeRia.Infrastructure.Contracts.Notifications;
using CaldeRia.Infrastructure.Shared.Security;

namespace CaldeRia.Components
{
    internal sealed partial class NotificationManager : App.Shared.Intelligence.INotificationManager
    {
        /// <summary>
        /// Highest ID handed out so far. The constructor seeds it from the persisted list, and
        /// Interlocked.Increment then advances it, so new IDs continue above any stored one.
        /// </summary>
        private int lastNotificationId;
        /// <summary>
        /// Subscribers to list changes, changed here only through AddHandler and RemoveHandler.
        /// </summary>
        private EventHandler notificationsChanged;
        /// <summary>
        /// Guards the reads and writes of the persisted list in this class; channel sends and event
        /// raising run outside it.
        /// </summary>
        private readonly object notificationLock = new object();

        public NotificationManager()
        {
            lastNotificationId = 0;
            // Scans the stored entries for the highest ID. Stored IDs 3, 9 and 5 leave
            // lastNotificationId at 9, so the next added notification gets 10.
            PersistentConfig<ConfigData>.Data.NotificationList.ForEach(UpdateLastNotificationId);
        }

        /// <summary>
        /// Subscribes without a lock. Delegate.Combine builds a new delegate, and CompareExchange
        /// stores it only if the field still holds the value that was read. If another thread
        /// changed the field in between, the loop retries with the newer value, so a concurrent
        /// subscription is not overwritten.
        /// </summary>
        public void AddHandler(EventHandler handler)
        {
            EventHandler current = notificationsChanged;
            EventHandler previous;
            do
            {
                previous = current;
                EventHandler combined = (EventHandler)Delegate.Combine(previous, handler);
                current = Interlocked.CompareExchange(ref notificationsChanged, combined, previous);
            }
            while (current != previous);
        }

        /// <summary>
        /// Mirrors AddHandler with Delegate.Remove. Removing a handler that is not subscribed
        /// leaves the delegate unchanged, and the loop ends after one pass.
        /// </summary>
        public void RemoveHandler(EventHandler handler)
        {
            EventHandler current = notificationsChanged;
            EventHandler previous;
            do
            {
                previous = current;
                EventHandler remaining = (EventHandler)Delegate.Remove(previous, handler);
                current = Interlocked.CompareExchange(ref notificationsChanged, remaining, previous);
            }
            while (current != previous);
        }

        /// <summary>
        /// Returns a copy of the list so callers can iterate without holding the lock. The
        /// Notification objects inside are the stored ones, which is why AcknowledgeList changes
        /// them in place.
        /// </summary>
        public List<Notification> GetNotifications()
        {
            lock (notificationLock)
            {
                return new List<Notification>(PersistentConfig<ConfigData>.Data.NotificationList);
            }
        }

        /// <summary>
        /// True when at least one entry is unacknowledged, whatever its type.
        /// </summary>
        public bool HasNotifications()
        {
            lock (notificationLock)
            {
                return PersistentConfig<ConfigData>.Data.NotificationList.Find((Notification n) => { return !n.IsAcknowledged; }) != null;
            }
        }

        public bool HasUnacknowledgedWarnings()
        {
            lock (notificationLock)
            {
                return PersistentConfig<ConfigData>.Data.NotificationList.Find((Notification n) =>
                    !n.IsAcknowledged && n.Type == NotificationType.Warning) != null;
            }
        }

        /// <summary>
        /// Copies under the lock and sorts outside it, newest first. The comparer compares y to x,
        /// so larger TimeUtc values come first.
        /// </summary>
        public List<Notification> GetSortedNotifications()
        {
            List<Notification> sorted;
            lock (notificationLock)
            {
                sorted = new List<Notification>(PersistentConfig<ConfigData>.Data.NotificationList);
            }
            sorted.Sort(
            (x, y) =>
                y.TimeUtc.CompareTo(x.TimeUtc)
            );
            return sorted;
        }

        /// <summary>
        /// Does nothing when notifications are disabled for the current user. With NotifyOnce, it
        /// looks at unacknowledged entries of the same Source. For AddEachMiner, only miners
        /// without such an entry are kept, e.g. list 1,2,3 with an open entry for miner 2 leaves
        /// 1,3, and nothing is added if none remain. Otherwise an entry is added only when no open
        /// one exists. The caller's PrepareMinerIdList is replaced by the filtered list.
        /// </summary>
        public void Publish(Notification notification)
        {
            Notification source = notification;

            if (!AppContext.Instance.CurrentUser.IfNotificationEnabled())
            {
                return;
            }

            bool shouldAdd = false;
            if (source.NotifyOnce)
            {
                List<Notification> existing;
                lock (notificationLock)
                {
                    existing = PersistentConfig<ConfigData>.Data.NotificationList.Where((Notification n) => n.Source == source.Source && !n.IsAcknowledged).ToList();
                }
                if (source.AddEachMiner && existing.Count > 0)
                {
                    List<int> newMinerIds = new List<int>();
                    foreach (int minerId in source.PrepareMinerIdList)
                    {
                        if (existing.Find((Notification n) => { return n.MinerID == minerId; }) == null)
                        {
                            newMinerIds.Add(minerId);
                        }
                    }

                    source.PrepareMinerIdList = newMinerIds;
                    shouldAdd = source.PrepareMinerIdList.Count > 0;
                }
                else if (existing.Count == 0)
                {
                    shouldAdd = true;
                }
            }
            else
            {
                shouldAdd = true;
            }
            // Stored entries are clones, so the passed object itself is not added. The change
            // event is raised once, after all clones are in.
            if (shouldAdd)
            {
                // Per-miner clones get their own miner ID. Otherwise one clone gets MinerID 0,
                // which the placeholder and subject code skip because they look up miners only for
                // positive IDs. AddEachMiner with an empty list also ends up here.
                if (source.AddEachMiner && source.PrepareMinerIdList.Count > 0)
                {
                    foreach (int minerId in source.PrepareMinerIdList)
                    {
                        Notification copy = source.Clone();
                        copy.MinerID = minerId;
                        AddNotification(copy);
                    }
                }
                else
                {
                    Notification copy = source.Clone();
                    copy.MinerID = 0;
                    AddNotification(copy);
                }
                RaiseNotificationsChanged();
            }
        }

        /// <summary>
        /// Replaces tokens obtained from StringLookup.Get. Miner tokens are filled only when
        /// minerId is positive and the miner exists, the group token only when that miner's group
        /// is found, and the notification ID token in every non-empty text. Null or empty text is
        /// returned as given, and tokens that cannot be filled stay in the text.
        /// </summary>
        public string ApplyPlaceholders(string text, int minerId, int notificationId)
        {
            if (!string.IsNullOrEmpty(text))
            {
                if (minerId > 0)
                {
                    MinerBase miner = AppContext.Instance.MinerService.GetMiner(minerId);
                    if (miner != null)
                    {
                        text = text.Replace(StringLookup.Get(-1533277923), miner.GetDescription());
                        text = text.Replace(StringLookup.Get(-1533277937), miner.ID.ToString());
                        text = text.Replace(StringLookup.Get(-1533277953), miner.GetHostname());
                        MinerGroup group = AppContext.Instance.MinerGroupService.GetMinerGroup(miner.GroupID);
                        if (group != null)
                        {
                            text = text.Replace(StringLookup.Get(-1533277969), group.GetDescription());
                        }
                    }
                }
                text = text.Replace(StringLookup.Get(-1533278016), notificationId.ToString());
            }
            return text;
        }

        /// <summary>
        /// The ID is taken with Interlocked.Increment before the lock, and the message's
        /// placeholders are expanded with it, so a message can contain its own ID. After appending,
        /// the list is held at 2000 entries by removing index 0, the earliest entry in the list.
        /// Each enabled channel runs on its own Task.Run that is not awaited, so sending does not
        /// hold up the caller.
        /// </summary>
        private void AddNotification(Notification notification)
        {
            Notification added = notification;

            added.ID = Interlocked.Increment(ref lastNotificationId);
            added.Message = ApplyPlaceholders(added.Message, added.MinerID, added.ID);
            lock (notificationLock)
            {
                PersistentConfig<ConfigData>.Data.NotificationList.Add(added);
                if (PersistentConfig<ConfigData>.Data.NotificationList.Count > 2000)
                {
                    PersistentConfig<ConfigData>.Data.NotificationList.RemoveAt(0);
                }
            }

            if (added.CanSendMail())
            {
                Task.Run(async () =>
                {
                    await SendEmailAsync(added);
                });
            }

            if (added.CanSendSms())
            {
                Task.Run(async () =>
                {
                    await SendSmsAsync(added);
                });
            }

            if (added.CanSendTelegram())
            {
                Task.Run(async () =>
                {
                    await SendTelegramAsync(added);
                });
            }

            if (added.CanSendWebhook())
            {
                Task.Run(async () =>
                {
                    await SendWebhookAsync(added);
                });
            }
        }

        /// <summary>
        /// Calls subscribers on the main form's UI thread. From another thread the call is queued
        /// with BeginInvoke and comes back through OnInvokeNotificationsChanged, where
        /// InvokeRequired is false.
        /// </summary>
        private void RaiseNotificationsChanged()
        {
            if (AppContext.Instance.MainForm.InvokeRequired)
            {
                AppContext.Instance.MainForm.BeginInvoke(new Action(OnInvokeNotificationsChanged));
            }
            else
            {
                if (notificationsChanged != null)
                {
                    notificationsChanged(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// A null group or an admin group acknowledges every notification. Other groups acknowledge
        /// only what UserGroupService.FilterByUserGroup returns for them.
        /// </summary>
        public void AcknowledgeForUser(UserGroup userGroup)
        {
            if (userGroup == null || userGroup.IsAdmin)
            {
                AcknowledgeList(GetNotifications());
                return;
            }
            List<Notification> filtered = AppContext.Instance.UserGroupService.FilterByUserGroup(GetNotifications(), userGroup);
            AcknowledgeList(filtered);
        }

        public void Acknowledge(Notification notification)
        {
            if (notification != null)
            {
                AcknowledgeList(new List<Notification>() { notification });
            }
        }

        /// <summary>
        /// Looks the ID up under the lock and acknowledges outside it; an unknown ID does nothing.
        /// </summary>
        public void AcknowledgeById(int notificationId)
        {
            Notification found;
            lock (notificationLock)
            {
                found = PersistentConfig<ConfigData>.Data.NotificationList.Find((Notification n) => { return n.ID == notificationId; });
            }
            if (found != null)
            {
                AcknowledgeList(new List<Notification>() { found });
            }
        }

        /// <summary>
        /// Marks each given entry acknowledged and collects the miner IDs of the entries that
        /// changed, so already-acknowledged entries add no IDs. The change event and the
        /// NotificationAcknowledge trigger fire even when nothing changed; with an empty list, the
        /// trigger gets an empty set.
        /// </summary>
        public void AcknowledgeList(List<Notification> notifications)
        {
            if (notifications != null)
            {
                HashSet<int> minerIds = new HashSet<int>();
                foreach (Notification notification in notifications)
                {
                    if (!notification.IsAcknowledged)
                    {
                        notification.IsAcknowledged = true;
                        minerIds.Add(notification.MinerID);
                    }
                }

                RaiseNotificationsChanged();
                AppContext.Instance.EventTriggerService.Trigger(EventTriggerType.NotificationAcknowledge, minerIds);
            }
        }

        /// <summary>
        /// Removes under the lock and notifies outside it. When no entry has the ID, nothing is
        /// raised.
        /// </summary>
        public void ClearById(int notificationId)
        {
            Notification found;
            lock (notificationLock)
            {
                found = PersistentConfig<ConfigData>.Data.NotificationList.Find((Notification n) => n.ID == notificationId);
                if (found != null)
                {
                    PersistentConfig<ConfigData>.Data.NotificationList.Remove(found);
                }
            }
            if (found != null)
            {
                HashSet<int> minerIds = new HashSet<int> { found.MinerID };
                RaiseNotificationsChanged();
                AppContext.Instance.EventTriggerService.Trigger(EventTriggerType.NotificationClear, minerIds);
            }
        }

        /// <summary>
        /// Admins or a null group clear the whole list, collecting miner IDs first so the trigger
        /// learns which miners were affected. For other groups, the miner IDs of the filtered
        /// entries decide removal. Every stored entry whose MinerID is in that set is removed,
        /// including entries the filter did not return. For example, if any filtered entry has
        /// MinerID 0, all entries with MinerID 0 go.
        /// </summary>
        public void ClearForUser(UserGroup userGroup)
        {
            if (userGroup == null || userGroup.IsAdmin)
            {
                HashSet<int> minerIds;
                lock (notificationLock)
                {
                    minerIds = CollectMinerIds(PersistentConfig<ConfigData>.Data.NotificationList);
                    PersistentConfig<ConfigData>.Data.NotificationList.Clear();
                }
                RaiseNotificationsChanged();
                AppContext.Instance.EventTriggerService.Trigger(EventTriggerType.NotificationClear, minerIds);
            }
            else
            {
                List<Notification> filtered = AppContext.Instance.UserGroupService.FilterByUserGroup(GetNotifications(), userGroup);
                HashSet<int> minerIds = CollectMinerIds(filtered);
                lock (notificationLock)
                {
                    PersistentConfig<ConfigData>.Data.NotificationList.RemoveAll((n) => minerIds.Contains(n.MinerID));
                }
                RaiseNotificationsChanged();
                AppContext.Instance.EventTriggerService.Trigger(EventTriggerType.NotificationClear, minerIds);
            }
        }

        /// <summary>
        /// The set drops duplicates, so three entries for miner 4 give one ID.
        /// </summary>
        private HashSet<int> CollectMinerIds(List<Notification> notifications)
        {
            HashSet<int> minerIds = new HashSet<int>();
            notifications.ForEach((n) => minerIds.Add(n.MinerID));
            return minerIds;
        }

        /// <summary>
        /// Uses Source as the subject. When the entry's positive miner ID resolves to a miner, the
        /// miner's description and a separator from StringLookup go in front.
        /// </summary>
        private string GetSubject(Notification notification)
        {
            string subject = notification.Source;
            if (notification.MinerID > 0)
            {
                MinerBase miner = AppContext.Instance.MinerService.GetMiner(notification.MinerID);
                if (miner != null)
                {
                    subject = miner.GetDescription() + StringLookup.Get(-1533208009) + subject;
                }
            }
            return subject;
        }

        /// <summary>
        /// Falls back to the SMTP settings address when the notification has none.
        /// </summary>
        private async Task SendEmailAsync(Notification notification)
        {
            string address = notification.ToAddress;
            if (string.IsNullOrEmpty(address))
            {
                address = PersistentConfig<ConfigData>.Data.SmtpServerSettings.ToAddress;
            }

            string messageSubject = GetSubject(notification);
            await AppContext.Instance.CaldeRiaCloudService.SendMessageAsync(MessageType.TypeEmail, address, notification.Message, messageSubject, null, null);
        }

        /// <summary>
        /// SMS goes to the configured number, with subject and message joined by a separator from
        /// StringLookup.
        /// </summary>
        private async Task SendSmsAsync(Notification notification)
        {
            string to = PersistentConfig<ConfigData>.Data.NotificationSettings.SmsToNumber;
            string message = GetSubject(notification) + StringLookup.Get(-1533194333) + notification.Message;
            await AppContext.Instance.CaldeRiaCloudService.SendMessageAsync(MessageType.TypeSms, to, message, null, null, null);
        }

        /// <summary>
        /// Passes null as the recipient; the message is subject, separator and text.
        /// </summary>
        private async Task SendTelegramAsync(Notification notification)
        {
            string message = GetSubject(notification) + StringLookup.Get(-1533194333) + notification.Message;
            await AppContext.Instance.CaldeRiaCloudService.SendMessageAsync(MessageType.TypeTelegram, null, message, null, null, null);
        }

        /// <summary>
        /// Per-notification settings override the configured ones only when WebhookMethod is set.
        /// In that case the URL also comes from the notification, and its body replaces the default
        /// unless it is null. Placeholders in the URL and body are then filled with the
        /// notification's miner and ID.
        /// </summary>
        private async Task SendWebhookAsync(Notification notification)
        {
            string url = PersistentConfig<ConfigData>.Data.NotificationSettings.WebhooksUrl;
            string method = PersistentConfig<ConfigData>.Data.NotificationSettings.WebhooksMethod;
            string body = GetSubject(notification) + StringLookup.Get(-1533194333) + notification.Message;
            if (!string.IsNullOrEmpty(notification.WebhookMethod))
            {
                method = notification.WebhookMethod;
                url = notification.WebhookUrl;
                if (notification.WebhookBody != null)
                {
                    body = notification.WebhookBody;
                }
            }

            url = ApplyPlaceholders(url, notification.MinerID, notification.ID);
            body = ApplyPlaceholders(body, notification.MinerID, notification.ID);
            await AppContext.Instance.CaldeRiaCloudService.SendMessageAsync(MessageType.TypeWebhook, url, body, null, method, null);
        }

        /// <summary>
        /// Keeps the running maximum of the IDs it is given; the constructor uses it before any ID
        /// is handed out.
        /// </summary>
        private void UpdateLastNotificationId(Notification notification)
        {
            if (notification.ID > lastNotificationId)
            {
                lastNotificationId = notification.ID;
            }
        }

        /// <summary>
        /// Target of BeginInvoke. It runs on the UI thread and goes through
        /// RaiseNotificationsChanged again.
        /// </summary>
        private void OnInvokeNotificationsChanged()
        {
            RaiseNotificationsChanged();
        }
    }
}
