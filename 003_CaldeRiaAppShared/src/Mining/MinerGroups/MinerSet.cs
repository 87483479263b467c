using System.Collections.Generic;
using CaldeRia.Infrastructure.Contracts.Miner;

namespace CaldeRia.App.Shared.Mining.MinerGroups
{
    /// <summary>
    /// The miners of a selection of groups and single miners, and the ids of those whose hashrate
    /// is not counted in the group's totals.
    /// </summary>
    public class MinerSet
    {
        public HashSet<MinerBase> Miners { get; } = new HashSet<MinerBase>();

        public HashSet<int> ExcludeHashrateMiners { get; } = new HashSet<int>();
    }
}
