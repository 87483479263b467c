/*
 * Fires when a miner's reported found-block count changes to a new positive value. It remembers
 * the last count per miner ID in a concurrent dictionary that lives only in memory. The trigger
 * has no settings and cannot be edited.
 */
using CaldeRia.App.Shared.Application;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.Status;
using GARVARO.Infrastructure;
using System;
using System.Collections.Concurrent;
using System.Text;
using System.Xml.Serialization;
using CaldeRia.Localization;

namespace CaldeRia.App.Shared.Rules.RuleTrigger
{
    [Serializable]
    public class FoundBlockTrigger : RuleTriggerBase
    {
        public FoundBlockTrigger()
        {
            LastBlockCount = new ConcurrentDictionary<int, int>();
        }

        /// <summary>
        /// Maps miner ID to the last found-block count seen. XmlIgnore keeps it out of XML
        /// serialization, so counts start empty after loading; Clone also starts with an empty map.
        /// </summary>
        [XmlIgnore]
        public ConcurrentDictionary<int, int> LastBlockCount { get; set; }

        public override string GetDescription()
        {
            return Loc.GetString("LC_FOUND_NEW_BLOCK");
        }

        public override object Clone()
        {
            return new FoundBlockTrigger();
        }

        public override TriggeredMinerList Check(TriggeredMinerList inputList)
        {
            TriggeredMinerList retList = new TriggeredMinerList();
            if (!ObjectContainer.Get<IApplContext>().RecentlyStarted())
            {
                foreach (var triggeredMiner in inputList)
                {
                    var miner = triggeredMiner.Miner;
                    // Miners without a status that ValidateStatusUpdate accepts are skipped and
                    // keep their stored count.
                    if (miner.ValidateStatusUpdate(false))
                    {
                        int currentBlocks = miner.StatusUpdate.MinerStatus.FoundBlocks;

                        // The first reading for a miner only records a baseline. Later, a change
                        // to a positive count fires once and becomes the new baseline; a count of
                        // 0 is neither reported nor stored.
                        if (LastBlockCount.ContainsKey(miner.ID))
                        {
                            if (LastBlockCount[miner.ID] != currentBlocks && currentBlocks > 0)
                            {
                                LastBlockCount.AddOrUpdate(miner.ID, currentBlocks, (d, v) => currentBlocks);
                                retList.Add(triggeredMiner);
                            }
                        }
                        else
                        {
                            LastBlockCount.AddOrUpdate(miner.ID, currentBlocks, (d, v) => currentBlocks);
                        }

                    }
                }
            }

            return retList;
        }

        /// <summary>
        /// Has no settings, so it reports that it cannot be edited.
        /// </summary>
        public override bool CanEdit()
        {
            return false;
        }
    }
}
