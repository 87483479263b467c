/*
 * Builds the predefined overheat rule, which starts disabled and answers a
 * DeviceTemperatureTrigger with an action that turns ASIC sleep mode on. Both limits are set to
 * 20. The texts come from Localize through Init, with true on creation and false after the base
 * class upgrades a stored rule.
 */
using CaldeRia.App.Shared.Intelligence;
using CaldeRia.App.Shared.Rules.RuleAction;
using CaldeRia.App.Shared.Rules.RuleAction.Asic;
using CaldeRia.App.Shared.Rules.RuleTrigger;
using CaldeRia.Localization;
using System;

namespace CaldeRia.App.Shared.Rules.Predefined
{
    [Serializable]
    public class OverheatProtectionRule : UserRule
    {
        public OverheatProtectionRule()
        {
            IsUserDefinied = false;
        }

        public OverheatProtectionRule(OverheatProtectionRule copy)
            : base(copy)
        {
        }

        public static OverheatProtectionRule CreateNew()
        {
            var newRule = new OverheatProtectionRule
                              {
                                  Enabled = false,
                                  UseLimit = true,
                                  LimitMinutes = 20,
                                  UseLimitPerDay = true,
                                  LimitPerDay = 20
                              };

            var deadDeviceTrigger = new DeviceTemperatureTrigger();
            newRule.TriggerList.Add(deadDeviceTrigger);

            // Sleep mode on is the action here; AsicResumeRule uses the matching off action to
            // bring miners back.
            var asicOff = new AmfSleepModeOnAction();
            newRule.ActionList.Add(asicOff);

            newRule.Init(true);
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
            Localize(LStrings.OverheatProtectionRule, LStrings.Always, LStrings.RuleOverheatProtectionNotification, Loc.GetString(LStrings.DeviceNotHot), isInit);
        }
    }
}
