using CaldeRia.App.Shared.ClientServer.Interfaces;
using CaldeRia.Infrastructure.Contracts.Commands.Batch;
using CaldeRia.Localization;
using GARVARO.Infrastructure;
using System;

namespace CaldeRia.App.Shared.Rules.RuleAction.Asic
{
    /// <summary>
    /// Turns on LED flashing on the triggered ASICs, for example so a unit can be found physically.
    /// The action has no settings.
    /// </summary>
    [Serializable]
    public class AmfLedFlashOnAction : RuleActionBase
    {
        public AmfLedFlashOnAction()
        {
        }

        public AmfLedFlashOnAction(AmfLedFlashOnAction copy)
            : base(copy)
        {
        }

        /// <returns>A new cloned object.</returns>
        public override object Clone()
        {
            return new AmfLedFlashOnAction(this);
        }

        /// <returns>Textual representation of the action.</returns>
        public override string GetDescription()
        {
            return Loc.GetString(LStrings.AsicLedFlashOn);
        }

        /// <param name="inputList">A list of the triggered miners.</param>
        /// <param name="rule">The parent rule that initiated the action.</param>
        /// <returns>True if the action execution was normal.</returns>
        public override bool Execute(TriggeredMinerList inputList, RuleBase rule, Infrastructure.Contracts.Audit.AuditUser auditUser)
        {
            // Value true switches the LedFlash property on.
            var command = new BatchAmfPropertyCommand
            {
                PropertyType = AntminerWebPropertyType.LedFlash,
                Value = true
            };
            ObjectContainer.Get<IBatchCS>().RunCommand(inputList.ToMinerList(), command, auditUser, null);

            // Returns true after the command has been sent.
            return (true);
        }

        /// <returns>True if the current settings can be modified in the GUI.</returns>
        public override bool CanEdit()
        {
            return false;
        }
    }
}
