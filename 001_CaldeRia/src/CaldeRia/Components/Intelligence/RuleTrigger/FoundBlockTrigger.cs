/*
 * Fires when a miner's found-block count changes to a new positive value, tracked per miner ID in
 * LastBlockCount between Check calls. The first sighting of a miner only records a baseline. Block
 * automation suspends both detection and tracking.
 */
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.Status;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace CaldeRia.Components.Intelligence.RuleTrigger
{
    [Serializable]
    public class FoundBlockTrigger:RuleTriggerBase
    {
        public FoundBlockTrigger()
       {
           LastBlockCount=new ConcurrentDictionary<int,int>();
       }

        /// <summary>
        /// Kept out of XML serialization. Clone also starts with an empty dictionary, so a copy
        /// re-learns baselines before it can fire.
        /// </summary>
        [XmlIgnore]
        public ConcurrentDictionary<int,int> LastBlockCount { get; set; }

        public override string GetDescription()
        {
            return Lang.Found_block;
        }

        public override object Clone()
        {
            return new FoundBlockTrigger();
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
                        int foundBlocks = miner.StatusUpdate.MinerStatus.FoundBlocks;

                        if (LastBlockCount.ContainsKey(miner.ID))
                        {
                            // A count of 0 neither fires nor replaces the stored value. Example:
                            // stored 3, then 0 (nothing kept), then 3 (no fire), then 4 (fires and
                            // stores 4).
                            if (LastBlockCount[miner.ID] != foundBlocks && foundBlocks > 0)
                            {
                                LastBlockCount.AddOrUpdate(miner.ID, foundBlocks, (a, b) => foundBlocks);
                                triggerList.Add(miner);
                            }
                        }
                        else
                        {
                            // On first sighting the count is stored without firing, so blocks
                            // found before the first check are not reported.
                            LastBlockCount.AddOrUpdate(miner.ID, foundBlocks, (a, b) => foundBlocks);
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
