using System;
using CaldeRia.App.Shared.Intelligence;
using CaldeRia.App.Shared.Notifications;
using CaldeRia.Infrastructure.Contracts.Audit;
using CaldeRia.Infrastructure.Contracts.Notifications;
using CaldeRia.Localization;
using GARVARO.Infrastructure;

namespace CaldeRia.App.Shared.Rules.RuleAction
{
    /// <summary>
    /// Publishes a notification naming the triggered miners, with the messages their triggers
    /// gave.
    /// </summary>
    [Serializable]
    public class NotificationAction : RuleActionBase
    {
        public NotificationAction()
            : base()
        {
        }

        public NotificationAction(NotificationAction copy)
            : base(copy)
        {
            this.Message = copy.Message;
            this.NotificationType = copy.NotificationType;
        }

        public string Message { get; set; }

        public NotificationType NotificationType { get; set; }

        public override object Clone()
        {
            return new NotificationAction(this);
        }

        public override string GetDescription()
        {
            return Loc.GetStringColonSpace("NotificationActionDescription") + Message;
        }

        public override bool Execute(TriggeredMinerList inputList, RuleBase rule, AuditUser auditUser)
        {
            var notification = new Notification(NotificationType, rule.GetDescription(), Message, false, inputList, true);
            ObjectContainer.Get<INotificationManager>().Add(notification);
            return true;
        }
    }
}
