/*
 * Builds the notifications response from two overall counts taken over the full list and up to 50
 * entries. Entries are drawn from the sorted list in order and kept only if the optional user
 * group may see them. A notification with MinerID 0 always passes the filter, while others need
 * view permission on their miner.
 */
using CaldeRia.Entities.Account;
using CaldeRia.Infrastructure.Contracts.Miner;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CaldeRia.Entities.WebModels
{
    public class NotificationsModel : WebResponseBase
    {
        /// <summary>
        /// The cap counts entries added after the permission filter, so hidden notifications do not
        /// use up slots.
        /// </summary>
        const int MaxWebNotifications = 50;

        public NotificationsModel()
        {
            this.NotificationList = new List<NotificationModel>();
        }

        public List<NotificationModel> NotificationList { get; set; }
        public int NotificationCount { get; set; }
        public int UnacknowledgedNotificationCount { get; set; }

        public void Populate(UserGroup filterUserGroup = null)
        {
            // Both counts cover every notification, not just the visible ones, so they can exceed
            // the length of NotificationList.
            this.UnacknowledgedNotificationCount = MinerApplication.GetInstance().GetNotificationManager().GetNotificationList().Where(item => !item.IsAcknowledged).Count();
            this.NotificationCount = MinerApplication.GetInstance().GetNotificationManager().GetNotificationList().Count;
            var notificationList = MinerApplication.GetInstance().GetNotificationManager().GetSortedNotificationList();

            int count = 0;
            NotificationModel item1;
            MinerBase item2;
            foreach (var item in notificationList)
            {
                // A MinerID of 0 bypasses the permission check entirely.
                if (item.MinerID == 0 || MinerApplication.GetInstance().GetPermissionManager().HasPermission(SecureFeatureType.MinerView, item.MinerID, filterUserGroup))
                {
                    item1 = new NotificationModel();
                    item1.ID = item.ID;

                    // MinerName stays null when no miner has this ID.
                    item2 = MinerApplication.GetInstance().GetMinerManager().GetMiner(item.MinerID);
                    if (item2 != null)
                    {
                        item1.MinerName = item2.GetDescription();
                    }

                    item1.Title = item.Title;
                    item1.TimeUtc = item.TimeUtc;
                    item1.Time = item.TimeUtc.ToLocalTime().ToString();
                    item1.Source = item.Source;
                    item1.Message = item.Message;
                    item1.IsAcknowledged = item.IsAcknowledged;
                    item1.IsWarning = item.Type == NotificationType.Warning;
                    this.NotificationList.Add(item1);

                    count++;

                    // Stops once exactly 50 entries have been added, e.g. with 80 visible
                    // notifications only the first 50 in sorted order are sent.
                    if (count == MaxWebNotifications)
                    {
                        break;
                    }
                }
            }
        }
    }
}
