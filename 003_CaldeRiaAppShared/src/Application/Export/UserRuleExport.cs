/*
 * Converts a UserRule to and from a serializable export object. CreateExport copies the rule's
 * settings and stores the rule's script checksum. CreateImport rebuilds a UserRule from those
 * fields and returns it only when a freshly computed checksum equals the stored one. The miner and
 * group id lists are copied into new lists in both directions, while the trigger and action lists
 * are assigned by reference.
 */
using System.Collections.Generic;
using CaldeRia.App.Shared.Rules;
using CaldeRia.App.Shared.Rules.RuleAction;
using CaldeRia.App.Shared.Rules.RuleTrigger;
using GARVARO.Infrastructure;

namespace CaldeRia.App.Shared.Application.Export
{
    [System.Serializable]
    public class UserRuleExport : ExportBase<UserRule>
    {
        /// <summary>
        /// Defaults to true until CreateExport or a deserializer sets it.
        /// </summary>
        public bool ApplyAll { get; set; } = true;
        public List<int> SelectedMiners { get; set; } = new List<int>();
        public List<int> SelectedGroups { get; set; } = new List<int>();

        /// <summary>
        /// Leaves every field at its initial value so a serializer can fill them in.
        /// </summary>
        public UserRuleExport()
        {
        }

        public UserRuleExport(UserRule rule)
        {
            CreateExport(rule);
        }

        #region Properties

        #region New - Update both in the public and in the non public !!!

        public string Description { get; set; }
        public List<RuleTriggerBase> TriggerList { get; set; }
        public List<RuleActionBase> ActionList { get; set; }
        public bool TriggerIfAllTrue { get; set; }

        public string Checksum { get; set; }
        public bool UseLimit { get; set; }
        public int LimitMinutes { get; set; }
        public bool UseLimitPerDay { get; set; }
        public int LimitPerDay { get; set; }

        public bool TriggerManual { get; set; }

        #endregion

        #endregion  

    

        public override void CreateExport(UserRule rule)
        {
            Description = rule.Description;
            TriggerList = rule.TriggerList;
            ActionList = rule.ActionList;
            TriggerIfAllTrue = rule.TriggerIfAllTrue;
            UseLimit = rule.UseLimit;
            LimitMinutes = rule.LimitMinutes;
            UseLimitPerDay = rule.UseLimitPerDay;
            LimitPerDay = rule.LimitPerDay;
            ApplyAll = rule.ApplyAll;
            TriggerManual = rule.TriggerManual;
            // New lists, so later edits to the rule's selections do not change the export.
            SelectedMiners = new List<int>(rule.SelectedMiners);
            SelectedGroups = new List<int>(rule.SelectedGroups);
            // Taken from the source rule, so CreateImport can compare it with a rule rebuilt from
            // the same fields.
            Checksum = rule.GetScriptChecksum();
        }

        public override UserRule CreateImport()
        {
            var result = new UserRule();
            result.Description = Description;
            result.TriggerList = TriggerList;
            result.ActionList = ActionList;
            result.TriggerIfAllTrue = TriggerIfAllTrue;
            result.UseLimit = UseLimit;
            result.LimitMinutes = LimitMinutes;
            result.UseLimitPerDay = UseLimitPerDay;
            result.LimitPerDay = LimitPerDay;
            result.ApplyAll = ApplyAll;
            result.TriggerManual = TriggerManual;
            result.SelectedMiners = new List<int>(SelectedMiners);
            result.SelectedGroups = new List<int>(SelectedGroups);

            // A changed field that feeds GetScriptChecksum, or a null Checksum, fails this
            // comparison.
            if (Checksum == result.GetScriptChecksum())
                return result;

            // Mismatch
            string msg = "Checksum mismatch in rule " + Description;
            Logger.LogWarning(msg);

            // Callers receive null on a mismatch and must check for it before using the result.
            return null;
        }
    }
}
