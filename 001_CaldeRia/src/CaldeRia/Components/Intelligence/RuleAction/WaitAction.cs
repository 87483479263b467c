/*
 * Pauses rule execution for a set number of seconds by blocking the calling thread for that long.
 */
using System;
using CaldeRia.Components.Intelligence.Properties;
using System.Threading;
using CaldeRia.Infrastructure.Contracts.Miner;
using System.Collections.Generic;

namespace CaldeRia.Components.Intelligence.RuleAction
{
    [Serializable]
    public class WaitAction : RuleActionBase
    {
        public WaitAction()
            : base()
        {
            // Tags the action with the Wait property type.
            this.Type = ActionPropertyType.Wait;
        }

        public WaitAction(WaitAction copy)
            : base(copy)
        {
            this.Wait = copy.Wait;
        }

        public int Wait { get; set; }

        #region RuleActionBase Members

        public override object Clone()
        {
            return new WaitAction(this);
        }

        public override string GetDescription()
        {
            return "Wait " + Wait + " seconds";
        }

        public override bool Execute(List<MinerBase> minerList, RuleBase rule)
        {
            // Wait is in seconds, so a value of 5 blocks for 5000 ms and zero returns at once.
            Thread.Sleep(Wait * 1000);
            return true;
        }

        #endregion
    }
}
