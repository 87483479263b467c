using System;
using System.Threading;
using CaldeRia.Infrastructure.Contracts.Audit;
using CaldeRia.Localization;

namespace CaldeRia.App.Shared.Rules.RuleAction
{
    /// <summary>
    /// Pauses between two actions of a rule. A long wait is not slept through: the rule hands the
    /// actions after it to the rule manager to run when the time has come.
    /// </summary>
    [Serializable]
    public class WaitAction : RuleActionBase
    {
        public WaitAction()
            : base()
        {
        }

        public WaitAction(WaitAction copy)
            : base(copy)
        {
            this.Wait = copy.Wait;
        }

        /// <summary>
        /// Seconds to wait.
        /// </summary>
        public int Wait { get; set; }

        public override object Clone()
        {
            return new WaitAction(this);
        }

        public override string GetDescription()
        {
            return Loc.GetStringParam("WaitActionDescription", Wait);
        }

        public override bool Execute(TriggeredMinerList inputList, RuleBase rule, AuditUser auditUser)
        {
            Thread.Sleep(Wait * 1000);
            return true;
        }
    }
}
