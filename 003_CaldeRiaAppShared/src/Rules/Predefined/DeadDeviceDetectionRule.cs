/*
 * Builds the predefined rule that pairs a dead-device trigger with a miner restart command,
 * followed by an information notification; the rule starts disabled. CreateNew assembles the lists
 * and then calls Init(true), which sets the texts through Localize. UpgradeExistingPredefinedRule
 * lets the base class merge the stored rule and then calls Init(false) to refresh the text.
 */
using CaldeRia.App.Shared.Intelligence;
using CaldeRia.App.Shared.Intelligence.Properties;
using CaldeRia.App.Shared.Rules.RuleAction;
using CaldeRia.App.Shared.Rules.RuleTrigger;
using CaldeRia.Infrastructure.Contracts.Notifications;
using CaldeRia.Localization;
using System;

namespace CaldeRia.App.Shared.Rules.Predefined
{
    [Serializable]
    public class DeadDeviceDetectionRule : UserRule
    {
        public DeadDeviceDetectionRule()
        {
            IsUserDefinied = false;
        }

        public DeadDeviceDetectionRule(DeadDeviceDetectionRule copy)
            : base(copy)
        {
        }

        public static DeadDeviceDetectionRule CreateNew()
        {
            // Both limits are switched on, with LimitMinutes and LimitPerDay each set to 20.
            var newRule = new DeadDeviceDetectionRule
                              {
                                  Enabled = false,
                                  UseLimit = true,
                                  LimitMinutes = 20,
                                  UseLimitPerDay = true,
                                  LimitPerDay = 20
                              };

            var deadDeviceTrigger = new DetectDeadDeviceTrigger();
            newRule.TriggerList.Add(deadDeviceTrigger);

            // Actions keep their insertion order: the restart command is added before the
            // notification.
            var minerCommandAction = new MinerCommandAction();
            minerCommandAction.MinerCommandType = MinerCommandPropertyType.Restart;
            newRule.ActionList.Add(minerCommandAction);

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
            // isInit is passed through, so Localize gets true from CreateNew and false from an
            // upgrade; the final argument is already resolved text, not a key.
            Localize(LStrings.DeadDeviceDetectionRule, LStrings.Always, LStrings.RuleDeadDeviceNotification, Loc.GetString(LStrings.MinerWasRestarted), isInit);
        }
    }
}
