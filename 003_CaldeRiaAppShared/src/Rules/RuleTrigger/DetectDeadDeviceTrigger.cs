/*
 * Decides which miners in a rule's input list count as having failed devices, and builds the
 * localized text for that setting. Check does nothing while the application reports
 * RecentlyStarted. Otherwise it runs up to three independent tests for each miner with a valid
 * status update: device states in DeviceStatusList, failed-chip marks in four chain strings on
 * hardware that AsicHelper.IsAntminer accepts, and a red-chip count from the firmware status. Any
 * passing test adds the miner to the returned list once; only the device-state test attaches a
 * message. Clone copies every setting, so a copy checks the same way.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CaldeRia.App.Shared.Application;
using CaldeRia.Infrastructure.Contracts.Status;
using CaldeRia.Infrastructure.Components.Asic;
using GARVARO.Infrastructure;
using GARVARO.Infrastructure.Utils;
using CaldeRia.Localization;

namespace CaldeRia.App.Shared.Rules.RuleTrigger
{
    [Serializable]
    public class DetectDeadDeviceTrigger : RuleTriggerBase
    {
        /// <summary>
        /// Defaults report dead and sick devices only, and the chip-based tests start off. Both
        /// thresholds start at 1, so a single bad chip is enough once a test is enabled.
        /// </summary>
        public DetectDeadDeviceTrigger()
        {
            TriggerDead = true;
            TriggerSick = true;
            TriggerDisabled = false;
            TriggerAntminer = false;
            ChipFailThreshold = 1;

            TriggerChipRed = false;
            ChipRedThreshold = 1;
        }

        public bool TriggerDead { get; set; }
        public bool TriggerSick { get; set; }
        public bool TriggerDisabled { get; set; }
        public bool TriggerAntminer { get; set; }
        public int ChipFailThreshold { get; set; }

        public bool TriggerChipRed { get; set; }
        public int ChipRedThreshold { get; set; }

        /// <summary>
        /// Joins the headlines of the enabled state tests with commas and appends ChipFailThreshold
        /// when TriggerAntminer is on. With dead, sick and TriggerAntminer enabled this gives three
        /// comma-separated parts; with nothing enabled it returns an empty string.
        /// </summary>
        public override string GetDescription()
        {
            var result = string.Empty;

            var headlines = new List<string>();
            if (TriggerDead)
            {
                headlines.Add(Loc.GetString("DES:DEV_STATUS_DEV_IS_DEAD"));
            }
            if (TriggerSick)
            {
                headlines.Add(Loc.GetString("DES:DEV_STATUS_DEV_IS_SICK"));
            }
            if (TriggerDisabled)
            {
                headlines.Add(Loc.GetString("DES:GENS_DISABLED"));
            }
            if (headlines.Count > 0)
            {
                result = string.Join(", ", headlines);
            }
            // The separator is added only after earlier text, so a chip-only setting has no
            // leading comma.
            if (TriggerAntminer)
            {
                if (result.Length > 0)
                    result+= ", ";
                result += Loc.GetStringColonSpace("DES:GENS_THRESHOLD") + ChipFailThreshold.ToString();
            }
            
            return result;
        }

        public override object Clone()
        {
            return new DetectDeadDeviceTrigger() {
                TriggerDead = TriggerDead,
                TriggerSick = TriggerSick,
                TriggerDisabled = TriggerDisabled,
                TriggerAntminer = TriggerAntminer,
                ChipFailThreshold = ChipFailThreshold,
                TriggerChipRed = TriggerChipRed,
                ChipRedThreshold = ChipRedThreshold
            };
        }

        public override TriggeredMinerList Check(TriggeredMinerList inputList)
        {
            var triggeredMinerList = new TriggeredMinerList();

            // While the application counts as recently started, no miner is checked and an empty
            // list is returned.
            if (!ObjectContainer.Get<IApplContext>().RecentlyStarted())
            {
                foreach (var triggeredMiner in inputList)
                {
                    var miner = triggeredMiner.Miner;

                    // Miners failing ValidateStatusUpdate(false) are skipped entirely, including
                    // the chip tests below.
                    if (miner.ValidateStatusUpdate(false))
                    {
                        var triggered = false;

                        foreach (var status in miner.StatusUpdate.DeviceStatusList)
                        {
                            // Additional is null-checked before the substring test. A match makes
                            // the device count as dead whatever its State is.
                            var isChipDeadMessage = status.Additional != null && status.Additional.Contains("Chip DEAD");

                            // && binds tighter than ||, so each state counts only when its own
                            // Trigger flag is set; a dead or "Chip DEAD" device is ignored while
                            // TriggerDead is off.
                            if ((status.State == DeviceState.Dead || isChipDeadMessage) && TriggerDead
                                || (status.State == DeviceState.Sick && TriggerSick)
                                || (status.State == DeviceState.Disabled && TriggerDisabled))
                            {
                                GARVARO.Infrastructure.Logger.LogInfo(miner.ToString() + " device " + status.State.ToString() + ", ID: " + status.ID.ToString() + ", " + status.Name, null);
                                triggeredMiner.AddMessage(miner.GetEffectiveDeviceName(status));
                                triggered = true;
                                // Stops at the first matching device, so a miner gets one message
                                // even when several of its devices qualify.
                                break;
                            }
                        }

                        // The chip tests still run when a device already matched, because
                        // triggered only ever changes from false to true.
                        if (TriggerAntminer && miner.ValidateStatusAndStatsUpdate())
                        {
                            if (AsicHelper.IsAntminer(miner.StatusUpdate.StatsStatus.KnownHardware))
                            {
                                var statsStatus = miner.StatusUpdate.StatsStatus;
                                // Totals the failed marks over all four chains. Chains with 1, 0,
                                // 2 and 0 marks give 3, which meets a ChipFailThreshold of 3. A
                                // threshold of zero or less is met by any accepted hardware.
                                var chainFailures = CountFailedAntminerChip(statsStatus.ChainAcs1)
                                    + CountFailedAntminerChip(statsStatus.ChainAcs2)
                                    + CountFailedAntminerChip(statsStatus.ChainAcs3)
                                    + CountFailedAntminerChip(statsStatus.ChainAcs4);

                                if (chainFailures >= this.ChipFailThreshold)
                                {
                                    GARVARO.Infrastructure.Logger.LogInfo(miner.ToString() + " chips failed " + statsStatus.ChainAcs1 + ", " + statsStatus.ChainAcs2 + ", " + statsStatus.ChainAcs3
                                            + ", " + statsStatus.ChainAcs4, null);
                                    triggered = true;
                                }
                            }
                        }
                        
                        if (TriggerChipRed && miner.ValidateStatusAndStatsUpdate() 
                            && miner.IsVnishFirmwareConfirmed())
                        {
                            // A missing firmware status counts as 0 red chips, so such a miner
                            // only triggers when ChipRedThreshold is zero or below.
                            var vnishChipRedCount = miner.StatusUpdate.FirmwareStatus?.ChipRed ?? 0;
                            
                            if (vnishChipRedCount >= ChipRedThreshold)
                            {
                                GARVARO.Infrastructure.Logger.LogInfo($"{miner.ToString()} Vnish chip_red count {vnishChipRedCount}", null);
                                triggered = true;
                            }
                        }

                        if (triggered)
                        {
                            triggeredMinerList.Add(triggeredMiner);
                        }
                    }
                }
            }

            return triggeredMinerList;
        }

        /// <summary>
        /// Counts lowercase 'x' characters, so "ooxox" yields 2. A null or empty chain gives 0 and
        /// adds nothing to the total.
        /// </summary>
        private int CountFailedAntminerChip(string chainString)
        {
            if (string.IsNullOrEmpty(chainString))
                return 0;
            else
                return chainString.Count(d => d == 'x');
        }
    }
}
