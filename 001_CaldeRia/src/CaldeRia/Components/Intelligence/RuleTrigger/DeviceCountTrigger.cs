/*
 * Flags miners whose validated status update lists at most Count devices, and logs each device's
 * ID, name, KHash5s value and type. Nothing is flagged while AppContext.Current reports block
 * automation, and RuleTriggered takes no action.
 */
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.Status;
using GARVARO.Infrastructure;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace CaldeRia.Components.Intelligence.RuleTrigger
{
    [Serializable]
    public class DeviceCountTrigger : RuleTriggerBase
    {
        public DeviceCountTrigger()
        {
        }

        /// <summary>
        /// The constructor does not set it, so it starts at 0; then only miners reporting an empty
        /// device list match.
        /// </summary>
        public int Count { get; set; }

        public override string GetDescription()
        {
            return Lang.Device_number_is_less_than_or_equal_to + Count;
        }


        public override object Clone()
        {
            return new DeviceCountTrigger()
            {
                Count = this.Count,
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

                        // Counts every entry in the list, whatever its type or state.
                        int deviceCount = miner.StatusUpdate.DeviceStatusList.Count;

                        // The test is inclusive: with Count 2, a miner listing 2 devices matches
                        // and one listing 3 does not.
                        if (deviceCount <= Count)
                        {
                            // Built only for matching miners, so the per-device dump costs nothing
                            // otherwise.
                            StringBuilder deviceBuilder = new StringBuilder();
                            foreach (DeviceStatus deviceStatus in miner.StatusUpdate.DeviceStatusList)
                            {
                                deviceBuilder.AppendLine(deviceStatus.ID + ", " + deviceStatus.Name  + ", " + deviceStatus.KHash5s + ", " + deviceStatus.Type.ToString());
                            }
                            Logger.LogMessage(Lang._25ee_26 + Count + ", " + Lang.device_list_depleted + deviceCount + Lang.Comma + deviceBuilder.ToString());
                            triggerList.Add(miner);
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
