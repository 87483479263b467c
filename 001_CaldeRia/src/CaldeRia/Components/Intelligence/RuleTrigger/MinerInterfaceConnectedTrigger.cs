/*
 * Fires for miners whose interface connected within the last 20 seconds, at most once per 30
 * seconds per miner ID. LastTriggerTime keeps the last firing time across Check calls; it is not
 * serialized, and Clone starts a copy with an empty one.
 */
using CaldeRia.Infrastructure.Contracts.Miner;
using GARVARO.Infrastructure;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Xml.Serialization;
using CaldeRia.App.Shared.Rules;

namespace CaldeRia.Components.Intelligence.RuleTrigger
{
    [Serializable]
    public class MinerInterfaceConnectedTrigger:RuleTriggerBase
    {
        public MinerInterfaceConnectedTrigger()
        {
            LastTriggerTime = new ConcurrentDictionary<int, DateTime>();
        }

        [XmlIgnore]
        public ConcurrentDictionary<int, DateTime> LastTriggerTime { get; set; }

        public override string GetDescription()
        {
            return Lang.An_interface_occurs_when_it_is_linked_to_a_program;
        }

        public override object Clone()
        {
            return new MinerInterfaceConnectedTrigger();
        }

        public override TriggeredMinerList Check(TriggeredMinerList minerList)
        {
            TriggeredMinerList triggerList = new TriggeredMinerList();

            // One timestamp serves the whole pass, so every miner is judged against the same
            // instant.
            DateTime now = DateTime.UtcNow;

            foreach (TriggeredMiner triggeredMiner in minerList)
            {
                MinerBase miner = triggeredMiner.Miner;
                // Twenty seconds after connecting, a miner drops out of consideration.
                if ((now - miner.InterfaceConnectedTimeUtc).TotalSeconds <= 20d)
                {
                    bool trigger = false;

                    DateTime lastTime;
                    if (LastTriggerTime.TryGetValue(miner.ID, out lastTime))
                    {
                        // The 30-second wait is longer than the 20-second window, so a single
                        // connection fires at most once. Example: connected at T, a check at T+5
                        // fires; a check at T+15 comes only 10 seconds later and does not.
                        if ((now - lastTime).TotalSeconds > 30d)
                        {
                            trigger = true;
                        }
                    }
                    else
                    {
                        trigger = true;
                    }

                    if (trigger)
                    {
                        triggerList.Add(triggeredMiner);
                        // Updated only when firing, so the 30 seconds count from the last firing.
                        LastTriggerTime.AddOrUpdate(miner.ID, now, (a, b) => now);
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
