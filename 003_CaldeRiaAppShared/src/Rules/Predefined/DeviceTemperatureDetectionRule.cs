/*
 * Builds the predefined rule that sends an information notification when a
 * DeviceTemperatureTrigger fires. The factory fills the lists and calls Init(true). Upgrades call
 * the base upgrade first and then Init(false) to refresh the texts through Localize.
 */
using CaldeRia.App.Shared.Intelligence;
using CaldeRia.App.Shared.Rules.RuleAction;
using CaldeRia.App.Shared.Rules.RuleTrigger;
using CaldeRia.Infrastructure.Contracts.Notifications;
using CaldeRia.Localization;
using System;

namespace CaldeRia.App.Shared.Rules.Predefined
{
    [Serializable]
    public class DeviceTemperatureDetectionRule : UserRule
    {
        public DeviceTemperatureDetectionRule()
        {
            IsUserDefinied = false;
        }

        public DeviceTemperatureDetectionRule(DeviceTemperatureDetectionRule copy)
            : base(copy)
        {
        }

        public static DeviceTemperatureDetectionRule CreateNew()
        {
            // Enabled is not set here, so the new rule keeps the UserRule default; both limits are
            // on at 20.
            var newRule = new DeviceTemperatureDetectionRule { UseLimit = true, LimitMinutes = 20, UseLimitPerDay = true, LimitPerDay = 20 };

            var deadDeviceTrigger = new DeviceTemperatureTrigger();
            newRule.TriggerList.Add(deadDeviceTrigger);

            var notificationAction = new NotificationAction();
            notificationAction.NotificationType = NotificationType.Information;
            newRule.ActionList.Add(notificationAction);

            newRule.Init(true);

            return newRule;
        }

        public override void UpgradeExistingPredefinedRule(UserRule newRule)
        {
            base.UpgradeExistingPredefinedRule(newRule);
            Init(false);
        }

        private void Init(bool isInit)
        {
            // The same notification key is passed once as a key and once already resolved through
            // Loc.GetString.
            Localize(LStrings.DeviceTemperatureDetectionRule, LStrings.Always, LStrings.RuleDeviceTemperatureNotification, Loc.GetString(LStrings.RuleDeviceTemperatureNotification), isInit);
        }
    }
}
