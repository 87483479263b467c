using CaldeRia.App.Shared.ClientServer.Interfaces;
using CaldeRia.Infrastructure.Contracts.Commands.Batch;
using CaldeRia.Localization;
using GARVARO.Infrastructure;
using System;

namespace CaldeRia.App.Shared.Rules.RuleAction.Asic
{
    /// <summary>
    /// Puts the triggered ASICs into sleep mode.
    /// </summary>
    [Serializable]
    public class AmfSleepModeOnAction : RuleActionBase
    {
        public AmfSleepModeOnAction()
        {
        }

        public AmfSleepModeOnAction(AmfSleepModeOnAction copy)
            : base(copy)
        {
            WaitTimePerMiner = copy.WaitTimePerMiner;
            WaitTimePerBatch = copy.WaitTimePerBatch;
        }

        /// <summary>
        /// Both wait times go straight into the batch command to pace the sleep, either per miner
        /// or per batch. Both default to 0.
        /// </summary>
        public int WaitTimePerMiner { get; set; }

        public int WaitTimePerBatch { get; set; }

        /// <returns>A new cloned object.</returns>
        public override object Clone()
        {
            return new AmfSleepModeOnAction(this);
        }

        /// <returns>Textual representation of the action.</returns>
        public override string GetDescription()
        {
            return Loc.GetString("AsicSleep");
        }

        /// <param name="inputList">A list of the triggered miners.</param>
        /// <param name="rule">The parent rule that initiated the action.</param>
        /// <returns>True if the action execution was normal.</returns>
        public override bool Execute(TriggeredMinerList inputList, RuleBase rule, Infrastructure.Contracts.Audit.AuditUser auditUser)
        {
            var miners = ObjectContainer.Get<IBatchCS>();
            var list = inputList.ToMinerList();

            var command = new BatchAmfPropertyCommand
            {
                PropertyType = AntminerWebPropertyType.SleepMode,
                Value = true,
                WaitTimePerMiner = WaitTimePerMiner,
                WaitTimePerBatch = WaitTimePerBatch
            };
            // The whole miner list is passed in one call, and the batch command handles pacing
            // using the wait times.
            miners.RunCommand(list, command, auditUser, null);

            return (true);
        }
    }
}
