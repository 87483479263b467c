/*
 * Builds the predefined, initially disabled rule for miners that are not hashing. A
 * DetectNotHashingTrigger leads to an information notification and then a reboot command.
 * Init(true) sets the texts during creation, and Init(false) refreshes them after the base class
 * upgrades an existing rule.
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
    public class NotHashingRule : UserRule
    {
        public NotHashingRule()
        {
            IsUserDefinied = false;
            // TriggerIfAllTrue is set only on this parameterless path; copies get it through
            // base(copy).
            TriggerIfAllTrue = true;
        }

        public NotHashingRule(NotHashingRule copy)
            : base(copy)
        {
        }

        public static NotHashingRule CreateNew()
        {
            var newRule = new NotHashingRule
                              {
                                  Enabled = false
                              };

            var notHashingTrigger = new DetectNotHashingTrigger();
            // 480 seconds is 8 minutes without hashing before the trigger condition holds.
            notHashingTrigger.DurationSeconds = 480;
            newRule.TriggerList.Add(notHashingTrigger);

            newRule.ApplyAll = true;

            // Both limits are on at 20, the same values as the other predefined detection rules.
            newRule.UseLimit = true;
            newRule.LimitMinutes = 20;
            newRule.UseLimitPerDay = true;
            newRule.LimitPerDay = 20;

            var notificationAction = new NotificationAction();
            notificationAction.NotificationType = NotificationType.Information;
            newRule.ActionList.Add(notificationAction);

            newRule.Init(true);

            // The reboot command is appended after Init has run, so the final ActionList order is
            // notification first, then reboot.
            var minerCommandAction = new MinerCommandAction();
            minerCommandAction.MinerCommandType = MinerCommandPropertyType.Reboot;
            newRule.ActionList.Add(minerCommandAction);

            return (newRule);
        }

        public override void UpgradeExistingPredefinedRule(UserRule newRule)
        {
            base.UpgradeExistingPredefinedRule(newRule);
            Init(false);
        }

        private void Init(bool isInit)
        {
            Localize(LStrings.NotHashingDetectionRule, LStrings.Always, LStrings.MinerIsNotHashing, Loc.GetString(LStrings.MinerWasRestarted), isInit);
        }
    }
}
