/*
 * Fires when enough miners lack a valid status. It counts every miner known to IMinerCollection,
 * ignores the incoming list, and returns all miners once the offline count reaches MinerLimit. It
 * returns nothing while the application reports a recent start.
 */
using CaldeRia.App.Shared.Application;
using CaldeRia.App.Shared.Mining;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.Status;
using GARVARO.Infrastructure;
using System;
using System.Text;
using CaldeRia.Localization;

namespace CaldeRia.App.Shared.Rules.RuleTrigger
{
    [Serializable]
    public class GlobalOfflineTrigger : RuleTriggerBase
    {
        public GlobalOfflineTrigger()
        {
            // By default, two or more offline miners fire the trigger; a limit of 0 fires on every
            // check.
            MinerLimit = 2;
        }

        public int MinerLimit { get; set; }

        public override string GetDescription()
        {
            return Loc.GetString("LC_MINERS_OFFLINE") + ": " + Loc.GetStringColonSpace("LC_OFFLINE_MINER_LIMIT") + MinerLimit.ToString();
        }

        public override object Clone()
        {
            return new GlobalOfflineTrigger()
            {
                MinerLimit = this.MinerLimit
            };
        }

        public override bool IsGlobalTrigger()
        {
            return true;
        }

        public override TriggeredMinerList Check(TriggeredMinerList inputList)
        {
            TriggeredMinerList retList = new TriggeredMinerList();
            if (!ObjectContainer.Get<IApplContext>().RecentlyStarted())
            {
                var miners = ObjectContainer.Get<IMinerCollection>().GetAllMiners();
                TriggeredMinerList tList = new TriggeredMinerList();


                int offlineCount = 0;

                foreach (var miner in miners)
                {
                    tList.Add(new TriggeredMiner(miner, false));

                    // A miner counts as offline whenever ValidateStatusUpdate(false) rejects its
                    // status, whatever the reason.
                    if (!miner.ValidateStatusUpdate(false))
                    {
                        offlineCount++;
                    }
                }

                // Example: with five miners, two of them offline, and MinerLimit 2, all five are
                // returned.
                if (offlineCount >= MinerLimit)
                {
                    retList = tList;
                }
            }

            return retList;
        }
    }
}
