using System.Collections.Generic;
using System.Linq;
using CaldeRia.Infrastructure.Contracts.Miner;

namespace CaldeRia.App.Shared.Rules
{
    /// <summary>
    /// The miners a rule's triggers matched, each with the messages its triggers gave.
    /// </summary>
    public class TriggeredMinerList : List<TriggeredMiner>
    {
        public TriggeredMinerList()
        {
        }

        public TriggeredMinerList(IEnumerable<TriggeredMiner> collection)
            : base(collection)
        {
            TriggeredMinerList other = collection as TriggeredMinerList;
            if (other != null)
            {
                this.HasGlobalTrigger = other.HasGlobalTrigger;
            }
        }

        /// <summary>
        /// True when every trigger of the rule is a global one, so the rule fired for the fleet
        /// as a whole rather than for these miners one by one.
        /// </summary>
        public bool HasGlobalTrigger { get; set; }

        public List<MinerBase> ToMinerList()
        {
            return this.Select(d => d.Miner).ToList();
        }
    }
}
