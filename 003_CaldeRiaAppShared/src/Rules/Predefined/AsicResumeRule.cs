/*
 * Builds the predefined resume rule, which starts disabled and pairs a specific-hour time trigger
 * (hour 17, not an interval) with an action that turns sleep mode off. CreateNew fills the trigger
 * and action lists and then calls Init(true) to set the texts. UpgradeExistingPredefinedRule lets
 * the base class upgrade the rule first and then calls Init(false).
 */
using CaldeRia.App.Shared.Rules.RuleAction;
using CaldeRia.App.Shared.Rules.RuleAction.Asic;
using CaldeRia.App.Shared.Rules.RuleTrigger;
using CaldeRia.Localization;
using System;

namespace CaldeRia.App.Shared.Rules.Predefined
{
    [Serializable]
    public class AsicResumeRule : UserRule
    {
        public AsicResumeRule()
        {
            // Only the parameterless path sets these flags; the copy constructor relies on
            // base(copy) for every field, these included.
            IsUserDefinied = false;
            TriggerIfAllTrue = true;
        }

        public AsicResumeRule(AsicResumeRule copy)
            : base(copy)
        {
        }

        public static AsicResumeRule CreateNew()
        {
            var newRule = new AsicResumeRule { Enabled = false };

            var timeTrigger = new TimeTrigger();
            timeTrigger.IsInterval = false;
            timeTrigger.SpecificHours = 17;
            newRule.TriggerList.Add(timeTrigger);

            newRule.ApplyAll = true;

            var asicOff = new AmfSleepModeOffAction();
            newRule.ActionList.Add(asicOff);

            newRule.Init(true);

            return (newRule);
        }

        public override void UpgradeExistingPredefinedRule(UserRule newRule)
        {
            base.UpgradeExistingPredefinedRule(newRule);
            Init(false);
        }

        /// <summary>
        /// Unlike the sibling rules, this writes Description and DetailedDescription directly
        /// instead of going through Localize, so both texts are rebuilt from the localized strings
        /// on create and on upgrade.
        /// </summary>
        private void Init(bool isInit)
        {
            Description = Loc.GetStringColonSpace(LStrings.AsicResumeRule) + Loc.GetString(LStrings.Resume);
            DetailedDescription = Loc.GetString(LStrings.DetailResume);
        }
    }
}
