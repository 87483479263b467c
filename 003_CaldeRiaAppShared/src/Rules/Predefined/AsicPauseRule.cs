using CaldeRia.App.Shared.Rules.RuleAction.Asic;
using CaldeRia.App.Shared.Rules.RuleTrigger;
using CaldeRia.Localization;
using System;
using System.Text;

namespace CaldeRia.App.Shared.Rules.Predefined
{
    /// <summary> A predefined rule that is enabled and can be used to pause miners </summary>
    [Serializable]
    public class AsicPauseRule : UserRule
    {
        /// <summary>
        /// All triggers must be true for the rule to fire, although CreateNew adds only a single
        /// trigger.
        /// </summary>
        public AsicPauseRule()
        {
            IsUserDefinied = false;
            TriggerIfAllTrue = true;
        }

        public AsicPauseRule(AsicPauseRule copy) : base(copy)
        {
        }

        /// <summary> Creates a new AsicPauseRule </summary>
        public static AsicPauseRule CreateNew()
        {
            // Starts disabled, so miners are never put to sleep until a user turns the rule on.
            var r = new AsicPauseRule { Enabled = false };

            var tt = new TimeTrigger();
            // A fixed time of day, not a repeating interval; SpecificHours 8 sets the hour at
            // which it fires.
            tt.IsInterval = false;
            tt.SpecificHours = 8;
            r.TriggerList.Add(tt);
            // Applies the action to all miners instead of a selected set.
            r.ApplyAll = true;

            var action = new AmfSleepModeOnAction();
            r.ActionList.Add(action);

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
            Description = Loc.GetStringColonSpace(LK.MinerSettings) + Loc.GetString(LK.MinerSleepMode);
            DetailedDescription = Loc.GetString(LK.MinerSleepModeDescDets);
        }
    }
}
