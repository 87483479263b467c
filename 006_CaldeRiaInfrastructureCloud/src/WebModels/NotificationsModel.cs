/*
 * Bundles a list of NotificationModel entries with two counts, an action flag and metadata. The
 * constructor creates an empty list, while MetaData stays null until assigned.
 */
using System.Collections.Generic;

namespace CaldeRia.Infrastructure.Cloud.WebModels
{
    public class NotificationsModel
    {
        private List<NotificationModel> _notificationList;
        private int notificationCount;
        private int _unAcknowledgedNotificationCount;
        private bool _canAction;
        private MetadataModel _metaData;

        public NotificationsModel()
        {
            this.NotificationList = new List<NotificationModel>();
        }

        public List<NotificationModel> NotificationList
        {
            get { return this._notificationList; }
            set { this._notificationList = value; }
        }

        /// <summary>
        /// NotificationCount and UnacknowledgedNotificationCount are stored values, not computed
        /// from NotificationList. They can differ from the list's size or from its unacknowledged
        /// entries unless the caller keeps them aligned.
        /// </summary>
        public int NotificationCount
        {
            get { return this.notificationCount; }
            set { this.notificationCount = value; }
        }

        public int UnacknowledgedNotificationCount
        {
            get { return this._unAcknowledgedNotificationCount; }
            set { this._unAcknowledgedNotificationCount = value; }
        }

        public bool CanAction
        {
            get { return this._canAction; }
            set { this._canAction = value; }
        }

        public MetadataModel MetaData
        {
            get { return this._metaData; }
            set { this._metaData = value; }
        }
    }
}
