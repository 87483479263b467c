/*
 * Fires on changes in a managed miner's idle state, read from the system idle time in its status
 * update. minerIdleDict keeps the last idle flag per miner ID between Check calls, so repeated
 * checks in the same state fire only once. TriggerOnIdle chooses whether going idle or becoming
 * active is the event that counts.
 */
using CaldeRia.Infrastructure.Contracts.Miner;
using GARVARO.Infrastructure;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using CaldeRia.App.Shared.Rules;

namespace CaldeRia.Components.Intelligence.RuleTrigger
{
    [Serializable]
    public class IdleTrigger:RuleTriggerBase
    {
        [XmlIgnore]
        Dictionary<int,bool> minerIdleDict=new Dictionary<int,bool>();

        public IdleTrigger()
        {
            TriggerOnIdle = true;
            // Given in seconds and multiplied by 1000 to compare with IdleTimeMs, so the default
            // 300 means 300000 ms.
            InactivityTime = 300;
        }

        public Boolean TriggerOnIdle { get; set; }

        public int InactivityTime { get; set; }

        public override string GetDescription()
        {
            if (!TriggerOnIdle)
            {
                return Lang.active;
            }
            return Lang.idle;
        }

        public override object Clone()
        {
            return new IdleTrigger
            {
                TriggerOnIdle = this.TriggerOnIdle,
                InactivityTime = this.InactivityTime
            };
        }

        public override TriggeredMinerList Check(TriggeredMinerList minerList)
        {
            TriggeredMinerList triggerList = new TriggeredMinerList();
            
            foreach (TriggeredMiner triggeredMiner in minerList)
            {
                MinerBase miner = triggeredMiner.Miner;
                // Only managed miners with a valid system update are considered, and others get no
                // entry.
                if (miner.Type == MinerType.Managed && miner.ValidateSystemUpdate())
                {
                    ManagedMiner managedMiner = miner as ManagedMiner;

                    Boolean idle = managedMiner.StatusUpdate.SystemStatus.IdleTimeMs > (InactivityTime * 1000);

                    Boolean prevIdle = false;

                    Boolean first = false;
                    if (minerIdleDict.ContainsKey(managedMiner.ID))
                    {
                        prevIdle = minerIdleDict[managedMiner.ID];
                    }
                    else
                    {
                        first = true;
                    }
                    // Stored before the decision so the next call compares against this reading.
                    minerIdleDict[managedMiner.ID] = idle;

                    // Fires on the first reading in the watched state or on a transition into it.
                    // Example with TriggerOnIdle true: readings of active, idle, idle give no
                    // fire, fire, no fire.
                    if (TriggerOnIdle & idle && (!prevIdle || first) || !TriggerOnIdle && !idle && (prevIdle||first))
                    {
                        triggerList.Add(triggeredMiner);
                    }
                }
            }
            

            return triggerList;
        }



        public override void RuleTriggered(TriggeredMinerList triggeredMinerList)
        {
            
        }



    }
}
