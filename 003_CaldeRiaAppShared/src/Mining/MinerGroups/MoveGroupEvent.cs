using System;
using System.Collections.Generic;
using CaldeRia.Infrastructure.Contracts.Miner;

namespace CaldeRia.App.Shared.Mining.MinerGroups
{
    /// <summary>
    /// A request to move miners into another miner group.
    /// </summary>
    public class MoveGroupEvent : EventArgs
    {
        public MoveGroupEvent(List<MinerBase> miners, int targetGroupId)
        {
            this.Miners = miners;
            this.TargetGroupId = targetGroupId;
        }

        public List<MinerBase> Miners { get; }

        public int TargetGroupId { get; }
    }
}
