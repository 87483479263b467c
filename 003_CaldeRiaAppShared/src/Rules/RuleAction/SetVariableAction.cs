using System;
using CaldeRia.App.Shared.Settings;
using CaldeRia.Infrastructure.Components.Rules;
using CaldeRia.Infrastructure.Contracts.Audit;
using CaldeRia.Localization;
using GARVARO.Infrastructure;

namespace CaldeRia.App.Shared.Rules.RuleAction
{
    /// <summary>
    /// Changes a rule variable, either the global one or the one of each triggered miner: adds or
    /// takes one, sets a value, or clears all variables of that scope.
    /// </summary>
    [Serializable]
    public class SetVariableAction : RuleActionBase
    {
        public SetVariableAction()
            : base()
        {
        }

        public SetVariableAction(SetVariableAction copy)
            : base(copy)
        {
            this.Name = copy.Name;
            this.IsGlobalScope = copy.IsGlobalScope;
            this.RuleVariableAction = copy.RuleVariableAction;
            this.Value = copy.Value;
        }

        public string Name { get; set; }

        public bool IsGlobalScope { get; set; }

        public RuleVariableAction RuleVariableAction { get; set; }

        /// <summary>
        /// The value written by SetValue.
        /// </summary>
        public string Value { get; set; }

        public override object Clone()
        {
            return new SetVariableAction(this);
        }

        public override string GetDescription()
        {
            return Loc.GetStringColonSpace("SetVariableActionDescription") + Name + " " + RuleVariableAction + (RuleVariableAction == RuleVariableAction.SetValue ? " " + Value : string.Empty);
        }

        public override bool Execute(TriggeredMinerList inputList, RuleBase rule, AuditUser auditUser)
        {
            if (IsGlobalScope)
            {
                Apply(ObjectContainer.Get<ConfigData>().GlobalRuleData);
            }
            else
            {
                foreach (TriggeredMiner triggeredMiner in inputList)
                {
                    Apply(triggeredMiner.Miner.RuleData);
                }
            }
            return true;
        }

        private void Apply(MinerRuleData data)
        {
            switch (RuleVariableAction)
            {
                case RuleVariableAction.IncrementOne:
                    data.IncrementByOne(Name);
                    break;
                case RuleVariableAction.DecrementOne:
                    data.DecrementByOne(Name);
                    break;
                case RuleVariableAction.SetValue:
                    data.SetValue(Name, Value);
                    break;
                case RuleVariableAction.ResetAll:
                    data.ResetAll();
                    break;
            }
        }
    }
}
