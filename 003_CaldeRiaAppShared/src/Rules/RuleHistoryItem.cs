/*
 * A plain record of one rule history entry: its UTC time, a miner id, a miners text, a miner count
 * and the rule text.
 */
using System;
using GARVARO.Infrastructure;
using GARVARO.Infrastructure.Utils;

namespace CaldeRia.App.Shared.Rules
{
    public class RuleHistoryItem
    {
        public DateTime TimeUtc { get; set; }

        public int MinerId { get; set; }

        public string Miners { get; set; }

        public int MinerCount { get; set; }

        public string Rule { get; set; }
    }
}
