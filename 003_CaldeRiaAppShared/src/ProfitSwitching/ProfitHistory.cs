using System;
using System.Collections.Generic;
using CaldeRia.Infrastructure.Contracts.Pool;

namespace CaldeRia.App.Shared.ProfitSwitching
{
    /// <summary>
    /// One switching decision for a miner: when it was taken and the pools it ranked.
    /// </summary>
    public class ProfitHistory
    {
        public int MinerId { get; set; }

        public DateTime Time { get; set; }

        public ProfitDecision ProfitDecision { get; set; } = new ProfitDecision();
    }

    /// <summary>
    /// The ranked pools of a decision, the most profitable first.
    /// </summary>
    public class ProfitDecision
    {
        public List<PoolProfitEntry> PoolProfitList { get; set; } = new List<PoolProfitEntry>();
    }

    /// <summary>
    /// A pool of a decision with its revenue per day in BTC and the priority the miner gave it.
    /// </summary>
    public class PoolProfitEntry
    {
        public SinglePool Pool { get; set; }

        public double Profit { get; set; }

        public int Priority { get; set; }
    }
}
