/*
 * A statistics entry that holds a miner's speed, temperatures, revenue, profit and power use at a
 * UTC time. MinerStatus is never null after construction.
 */
using CaldeRia.Infrastructure.Contracts.Status;
using CaldeRia.ScriptInterface;
using System;

namespace CaldeRia.App.Shared.Intelligence.History
{
    public class HistoryItem : IStatisticsEntry
    {
        public double Speed { get; set; }
        public int Temperature { get; set; }
        public int ChipTemperature { get; set; }
        public MinerStatusHistory MinerStatus { get; set; }

        public DateTime TimeUtc { get; set; }
        public double Revenue { get; set; }
        public double Profit { get; set; }
        public double PowerUsage { get; set; }
        public int ExtraTemperature { get; set; }

        /// <summary>
        /// Leaves TimeUtc at the default DateTime value.
        /// </summary>
        public HistoryItem()
        {
            InitializeStatus();
        }

        public HistoryItem(DateTime timeUtc)
        {
            TimeUtc = timeUtc;
            InitializeStatus();
        }

        private void InitializeStatus()
        {
            MinerStatus = new MinerStatusHistory();
        }
    }
}
