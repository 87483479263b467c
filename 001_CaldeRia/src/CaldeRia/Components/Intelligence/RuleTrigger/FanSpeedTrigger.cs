/*
 * Flags miners where any device-type entry in the validated status update has an effective fan
 * speed at or below Speed percent. Block automation disables the check, and firing takes no
 * follow-up action.
 */
using CaldeRia.Infrastructure.Contracts.Devices;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.Status;
using GARVARO.Infrastructure;
using System;
using System.Collections.Generic;

namespace CaldeRia.Components.Intelligence.RuleTrigger
{
    [Serializable]
    public class FanSpeedTrigger : RuleTriggerBase
    {

        public FanSpeedTrigger()
        {
            
        }

        /// <summary>
        /// The constructor does not set it, so it starts at 0; then only fans whose effective speed
        /// is 0 or below match.
        /// </summary>
        public int Speed { get; set; }

        public override string GetDescription()
        {
            return Lang.Fan_Speed + Lang.less_than_due_to_pause + Speed + Lang.percent;
        }

        public override object Clone()
        {
            return new FanSpeedTrigger
            {
                Speed = Speed,
            };
        }

        public override List<MinerBase> Check(List<MinerBase> minerList)
        {
            List<MinerBase> triggerList = new List<MinerBase>();

            if (!AppContext.Current.IsBlockAutomation())
            {

                foreach (MinerBase miner in minerList)
                {
                    if (miner.ValidateStatusUpdate())
                    {

                        foreach (DeviceStatus deviceStatus in miner.StatusUpdate.DeviceStatusList)
                        {
                            // Entries of other types are skipped, and the speed compared is the
                            // one miner.GetEffectiveDeviceFanSpeed returns for the entry. Example:
                            // Speed 30 and an effective speed of 25 match.
                            if (deviceStatus.Type== DeviceType.Device && (double) miner.GetEffectiveDeviceFanSpeed(deviceStatus) <= Speed)
                            {
                                triggerList.Add(miner);
                                // One slow fan adds the miner once and ends the scan.
                                break;
                            }
                        }
                    }
                }
            }
            return triggerList;
        }

        public override void RuleTriggered(List<MinerBase> triggeredMinerList)
        {
           
        }

    }
}
