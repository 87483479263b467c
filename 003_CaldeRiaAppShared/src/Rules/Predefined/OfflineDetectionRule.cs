/*
 * Builds the predefined offline-detection rule from two triggers, a remote-offline
 * DetectOfflineTrigger and a 2-minute interval TimeTrigger, plus one information notification.
 * With TriggerIfAllTrue set in the constructor, the flag is set for combining both triggers.
 * Enabled is left at the UserRule default. Init(true) sets the texts on creation, and Init(false)
 * refreshes them after the base upgrade.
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
    public class OfflineDetectionRule : UserRule
    {
        public OfflineDetectionRule()
        {
            IsUserDefinied = false;
            TriggerIfAllTrue = true;
        }

        public OfflineDetectionRule(OfflineDetectionRule copy)
            : base(copy)
        {
        }

        public static OfflineDetectionRule CreateNew()
        {
            var newRule = new OfflineDetectionRule();

            var offlineDetectTrigger = new DetectOfflineTrigger();
            // DetectRemoteOffline is switched on so the trigger covers remote miners as well.
            offlineDetectTrigger.DetectRemoteOffline = true;
            newRule.TriggerList.Add(offlineDetectTrigger);

            // IsInterval true makes this a repeating check every IntervalMinutes (2) rather than a
            // fixed hour.
            var timeTrigger = new TimeTrigger()
                                  {
                                      IsInterval = true,
                                      IntervalMinutes = 2
                                  };
            newRule.TriggerList.Add(timeTrigger);

            newRule.ApplyAll = true;

            var notificationAction = new NotificationAction();
            notificationAction.NotificationType = NotificationType.Information;
            newRule.ActionList.Add(notificationAction);

            newRule.Init(true);

            return (newRule);
        }

        public override void UpgradeExistingPredefinedRule(UserRule newRule)
        {
            base.UpgradeExistingPredefinedRule(newRule);
            Init(false);
        }

        private void Init(bool isInit)
        {
            Localize(LStrings.OfflineDetectionRule, LStrings.Always, LStrings.RuleOfflineDetectionNotification, Loc.GetString(LStrings.MinerIsOffline), isInit);
        }
    }
}
