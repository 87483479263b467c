using System;
using System.Collections.Generic;

namespace CaldeRia.App.Shared.Rules
{
    /// <summary>
    /// The actions of a rule left after a long wait action: the rule manager runs them on the
    /// same miners once the scheduled time has come.
    /// </summary>
    public class RuleActionContinuation
    {
        public DateTime ScheduledTimeUtc { get; set; }

        public UserRule Rule { get; set; }

        public List<RuleActionBase> RemainingActionList { get; set; }

        public TriggeredMinerList MinerList { get; set; }
    }
}
