/*
 * Flags miners whose reported devices are in a dead, sick or disabled state, and optionally miners
 * with Antminer stats whose chain strings show too many failed chips. Check walks each miner's
 * validated status update and adds a miner only once, even if both tests match. It does nothing
 * while AppContext.Current reports block automation. GetDescription builds the rule text from the
 * same switches, and Clone copies all five settings.
 */
using CaldeRia.Infrastructure.Contracts.Devices;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.Status;
using GARVARO.Infrastructure;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CaldeRia.Components.Intelligence.RuleTrigger
{
   [Serializable]
   public class DetectDeadDeviceTrigger:RuleTriggerBase
   {
      /// <summary>
      /// By default only dead and sick devices are watched, the Antminer test is off and the
      /// threshold is one failed chip.
      /// </summary>
      public DetectDeadDeviceTrigger()
      {
          TriggerDead = true;
            TriggerSick = true;
            TriggerDisabled = false;
            TriggerAntminer = false;
            ChipFailThreshold = 1;
        }

        public Boolean TriggerDead { get; set; }

        public Boolean TriggerSick { get; set; }

        public Boolean TriggerDisabled { get; set; }

        public Boolean TriggerAntminer { get; set; }
        
        /// <summary>
        /// Compared with the total 'x' count across the four chains. A value of zero or less makes
        /// every miner with Antminer stats match once TriggerAntminer is on.
        /// </summary>
        public int ChipFailThreshold { get; set; }

        public override String GetDescription()
        {
            // Stays empty when no switch is on, so the description is then an empty string.
            String info = String.Empty;

            List<string> detectList = new List<string>();
            if (TriggerDead)
            {
                detectList.Add(Lang._225b_2e);
            }
           
            if (TriggerSick)
            {
                detectList.Add(Lang.chronic_condition);
            }

            if (TriggerDisabled)
            {
                detectList.Add(Lang.disabled);
            }

            if (detectList.Count > 0)
            {
                // With the defaults this gives Lang.s004_203a, then the dead and sick texts joined
                // by ", ", then " devices".
                info = Lang.s004_203a + String.Join(", ", detectList) + " devices";
            }

            if (TriggerAntminer)
            {
                // The " | " separator is added only when a device-state part already exists;
                // otherwise the Antminer part gets the Lang.s004_203a prefix itself.
                if (info.Length > 0)
                {
                    info += " | ";
                }
                else
                {
                    info = Lang.s004_203a;
                }

                info += Lang.Antminer_Chip_Failures;
            }
            return info;
        }

        public override object Clone()
        {
            return new DetectDeadDeviceTrigger()
            {
                TriggerDead = this.TriggerDead,
                TriggerSick = this.TriggerSick,
                TriggerDisabled = this.TriggerDisabled, 
                TriggerAntminer=this.TriggerAntminer, 
                ChipFailThreshold=this.ChipFailThreshold
            };
        }

        public override List<MinerBase> Check(List<MinerBase> minerList)
        {
            List<MinerBase> triggerList = new List<MinerBase>();

            if (!AppContext.Current.IsBlockAutomation())
            {

                foreach (MinerBase miner in minerList)
                {

                    // Miners without a valid status update are skipped for both tests.
                    if (miner.ValidateStatusUpdate())
                    {
                        foreach (DeviceStatus deviceStatus in miner.StatusUpdate.DeviceStatusList)
                        {
                            if (((deviceStatus.State == DeviceState.Dead && TriggerDead) || (deviceStatus.State == DeviceState.Sick && TriggerSick) || (deviceStatus.State == DeviceState.Disabled && TriggerDisabled)))
                            {
                                Logger.LogMessage(miner.ToString() + Lang._2545_2d + deviceStatus.State);
                                triggerList.Add(miner);
                                // One matching device is enough, and breaking stops further log
                                // lines and a second add for the same miner.
                                break;
                            }
                        }

                        // Runs even when the device loop already added the miner, so its chain
                        // strings are still logged.
                        if (TriggerAntminer && miner.ValidateStatusAndStatsUpdate() && miner.StatusUpdate.StatsStatus.IsAntminer())
                        {
                            StatsStatus statsStatus = miner.StatusUpdate.StatsStatus;
                            // Example: chains "oxoo", "xx", null and "" count 1 + 2 + 0 + 0 = 3,
                            // which meets the default threshold of 1.
                            if (CountFailedAntminerChip(statsStatus.ChainAcs1) + CountFailedAntminerChip(statsStatus.ChainAcs2) + CountFailedAntminerChip(statsStatus.ChainAcs3) +
                                CountFailedAntminerChip(statsStatus.ChainAcs4) >= ChipFailThreshold)
                            {
                                Logger.LogMessage(miner.ToString() + " @ " + statsStatus.ChainAcs1 
                                    + ", " + statsStatus.ChainAcs2 
                                    + ", " + statsStatus.ChainAcs3 
                                    + ", " + statsStatus.ChainAcs4);

                                // Prevents a duplicate entry when the miner already matched on a
                                // device state.
                                if (!triggerList.Contains(miner))
                                {
                                    triggerList.Add(miner);
                                }
                            }
                        }
                    }
                }

            }
            return triggerList;
        }

        private int CountFailedAntminerChip(String chainString)
        {
            if (String.IsNullOrEmpty(chainString))
            {
                return 0;
            }

            // Each 'x' character counts as one failed chip, and null or empty chains count as
            // zero.
            return chainString.Count(c => c == 'x');
        }

        /// <summary>
        /// Takes no follow-up action when the rule fires.
        /// </summary>
        public override void RuleTriggered(List<MinerBase> triggeredMinerList)
        {
           
        }


   }
}
