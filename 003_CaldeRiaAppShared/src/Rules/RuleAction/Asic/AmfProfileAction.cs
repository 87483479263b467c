/*
 * Defines the rule action that sends a BatchAntminerTuningCommand for AMF hardware to the
 * triggered miners through IBatchCS. The command holds the settings to apply, and its
 * UpdateParamList decides which of them are used. The older top-level ProfileId is moved into the
 * command by Upgrade, once, guarded by HasUpgraded80. Copies clone the command and the list of
 * enabled properties, so editing a copy does not change the source.
 */
using CaldeRia.App.Shared.Asic;
using CaldeRia.App.Shared.ClientServer.Interfaces;
using CaldeRia.Infrastructure.Contracts.ASIC;
using CaldeRia.Infrastructure.Contracts.Commands.Batch;
using CaldeRia.Localization;
using GARVARO.Infrastructure;
using System;
using System.Collections.Generic;

namespace CaldeRia.App.Shared.Rules.RuleAction.Asic
{
    /// <summary>
    /// Overrides the current mining device with a new profile.
    /// </summary>

    [Serializable]
    public class AmfProfileAction : RuleActionBase
    {
        public AmfProfileAction()
        {
            TuningCommand = new BatchAntminerTuningCommand();
            TuningCommand.Hardware = Infrastructure.Contracts.Settings.AntminerHardware.AsicAmf;
            // New actions start with AMF hardware on the command and an empty, non-null properties
            // list.
            EnabledPropertiesList = new List<AmfParamType>();
        }

        public AmfProfileAction(AmfProfileAction copy)
            : base(copy)
        {
            FirmwareType = copy.FirmwareType;
            ProfileId = copy.ProfileId;
            // The command is cloned through CloneFrom, not shared; a null source or a failed cast
            // falls back to a new, empty command.
            TuningCommand = copy.TuningCommand?.CloneFrom() as BatchAntminerTuningCommand;
            if (TuningCommand == null)
            {
                TuningCommand = new BatchAntminerTuningCommand();
            }
            // The list is copied into a new list, and a null source becomes an empty list, so the
            // copy never holds null.
            EnabledPropertiesList = copy.EnabledPropertiesList != null ? new List<AmfParamType>(copy.EnabledPropertiesList) : new List<AmfParamType>();
            HasUpgraded80 = copy.HasUpgraded80;
        }

        public Infrastructure.Contracts.ASIC.AmfType FirmwareType { get; set; }

        /// <summary>
        /// Profile key from before the tuning command existed; Upgrade copies it into
        /// TuningCommand.ProfileId.
        /// </summary>
        public int ProfileId { get; set; }

        public BatchAntminerTuningCommand TuningCommand { get; set; }

        public List<AmfParamType> EnabledPropertiesList { get; set; }

        /// <summary>
        /// Guards the one-time move in Upgrade; once true, Upgrade leaves TuningCommand alone.
        /// </summary>
        public bool HasUpgraded80 { get; set; }

        /// <returns>A new cloned object.</returns>
        public override object Clone()
        {
            // The flag is set on this instance before copying, so both the source and the clone
            // skip the rewrite in Upgrade afterwards.
            HasUpgraded80 = true;
            return new AmfProfileAction(this);
        }

        /// <returns>Textual representation of the action.</returns>
        public override string GetDescription()
        {
            AmfAsics asic = new AmfAsics();
            // The profile name is shown only when ProfileId is among the parameters the command
            // updates; otherwise only the generic label is returned.
            if (TuningCommand.UpdateParamList.Contains(AmfParamType.ProfileId))
            {
                return (Loc.GetStringColonSpace(LStrings.AsicProfile) + AmfProfileTypes.GetDisplayName(asic.CreateProfileWrapper(FirmwareType, TuningCommand.ProfileId, null)));
            }
            else
            {
                return (Loc.GetString(LStrings.AsicProfile));
            }
        }

        /// <param name="inputList">A list of the triggered miners.</param>
        /// <param name="rule">The parent rule that initiated the action.</param>
        /// <returns>True if the action execution was normal.</returns>
        public override bool Execute(TriggeredMinerList inputList, RuleBase rule, Infrastructure.Contracts.Audit.AuditUser auditUser)
        {
            // Hardware is set again before every run, so a command built by the copy fallback
            // still targets AsicAmf.
            TuningCommand.Hardware = Infrastructure.Contracts.Settings.AntminerHardware.AsicAmf;
            ObjectContainer.Get<IBatchCS>().RunCommand(inputList.ToMinerList(), TuningCommand, auditUser, null);

            return (true);
        }

        /// <summary>
        /// Performs any obsolute upgrades.
        /// </summary>
        public override void Upgrade()
        {
            if (!HasUpgraded80)
            {
                HasUpgraded80 = true;
                
                // UpdateParamList is replaced, not extended, so after the move the command updates
                // only ProfileId, taken from the older field.
                TuningCommand.Hardware = Infrastructure.Contracts.Settings.AntminerHardware.AsicAmf;
                TuningCommand.UpdateParamList = new List<AmfParamType> { AmfParamType.ProfileId };
                TuningCommand.ProfileId = ProfileId;
            }
        }
    }
}
