using System.Collections.Generic;
using System.Linq;
using CaldeRia.App.Shared.Account;
using CaldeRia.App.Shared.Intelligence;
using CaldeRia.App.Shared.Mining;
using CaldeRia.App.Shared.Notifications;
using CaldeRia.Infrastructure.Cloud.WebModels;
using CaldeRia.Infrastructure.Contracts.Notifications;
using GARVARO.Infrastructure;

namespace CaldeRia.App.Shared.WebModels
{
    /// <summary>
    /// The notifications of the cloud upload, newest first; an upload without remote access
    /// carries only the counts.
    /// </summary>
    public class NotificationsModelProvider : NotificationsModel
    {
        private readonly bool justCounts;

        public NotificationsModelProvider(bool justCounts)
        {
            this.justCounts = justCounts;
        }

        public void Populate(UserGroup userGroup)
        {
            List<Notification> list = ObjectContainer.Get<INotificationManager>().GetListSorted();
            NotificationCount = list.Count;
            UnacknowledgedNotificationCount = list.Count(n => !n.IsAcknowledged);
            CanAction = !justCounts;
            if (justCounts)
                return;
            foreach (Notification notification in list)
            {
                NotificationList.Add(new NotificationModel
                {
                    ID = notification.ID,
                    MinerID = notification.MinerID,
                    MinerName = ObjectContainer.Get<IMinerCollection>().GetById(notification.MinerID)?.GetDescription(),
                    Title = notification.Title,
                    TimeUtc = notification.TimeUtc,
                    Time = notification.TimeUtc.ToLocalTime().ToString(),
                    Source = notification.Source,
                    Message = notification.Message,
                    IsAcknowledged = notification.IsAcknowledged,
                    IsWarning = notification.Type == NotificationType.Warning
                });
            }
        }
    }
}
