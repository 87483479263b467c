/*
 * Defines the built-in rule that reports stalled mining. CreateNew adds one
 * CheckStatisticsTrigger, comparing the current accepted shares with the value from sixteen
 * minutes earlier, and one NotificationAction of type NoShares, then localizes the rule text.
 * UpgradeExistingPredefinedRule runs the base upgrade first and then refreshes the descriptions
 * without renaming the rule.
 */
using CaldeRia.App.Shared.Intelligence.Properties;
using CaldeRia.App.Shared.Rules.RuleAction;
using CaldeRia.App.Shared.Rules.RuleTrigger;
using CaldeRia.App.Shared.Settings.Types;
using CaldeRia.Infrastructure.Contracts.Notifications;
using CaldeRia.Localization;
using System;

namespace CaldeRia.App.Shared.Rules.Predefined
{
    /// <summary> A predefined rule that checks for accepted shares </summary>
    [Serializable]
    public class AcceptProgressRule : UserRule
    {
        public AcceptProgressRule()
        {
            IsUserDefinied = false;
        }

        public AcceptProgressRule(AcceptProgressRule copy) : base(copy)
        {
        }

        /// <summary> Creates a new AcceptProgressRule </summary>
        public static AcceptProgressRule CreateNew()
        {
            var r = new AcceptProgressRule();

            var trigger = new CheckStatisticsTrigger();
            trigger.PropertyType = StatisticsPropertyType.Accepted;
            trigger.PropertyTimeType = TimePropertyType.Current;
            trigger.OperationType = CompareOperationType.Equals;
            trigger.ComparePropertyType = StatisticsPropertyType.Accepted;
            // Comparing Current with MinAgo16 using Equals makes the trigger match when the
            // Accepted value has not changed over 16 minutes. The literal 16 passed in
            // SetDescription must stay in step with this time type.
            trigger.ComparePropertyTimeType = TimePropertyType.MinAgo16;
            trigger.CompareProperty = true;
            r.TriggerList.Add(trigger);

            var action = new NotificationAction();

            action.NotificationType = NotificationType.NoShares;


            r.ActionList.Add(action);

            // Passing true lets Localize set the rule's name as well as its descriptions.
            r.SetDescription(true);


            return r;
        }

        public override void UpgradeExistingPredefinedRule(UserRule newRule)
        {
            base.UpgradeExistingPredefinedRule(newRule);
            SetDescription(false);
        }

        /// <summary> Sets a description. </summary>
        /// <param name="updateName"> True to update name. </param>
        private void SetDescription(bool updateName)
        {
            Localize(LK.TimeBasedNoProgressAction, 
                LK.TimeBasedNoProgressActionDetailed, 
                string.Format(LStrings.RuleAcceptedSharesNotification, 16), 
                Loc.GetStringParam(LK.MinNoAcceptedWorkCheckParam, 16), 
                updateName);
        }
    }
  
}
