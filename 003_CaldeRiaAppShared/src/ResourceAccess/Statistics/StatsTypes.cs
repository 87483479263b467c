using System;
using System.Collections.Generic;
using CaldeRia.Infrastructure.Entities.Data;

namespace CaldeRia.ResourceAccess.Data.Statistics
{
    /// <summary>
    /// One sample of a miner as the history manager collects it.
    /// </summary>
    public class InputStatsSample
    {
        public double Hashrate { get; set; }
        public int MaxTemp { get; set; }
        public int ExtraTemp { get; set; }
        public double Profit { get; set; }
        public double Revenue { get; set; }
        public int Power { get; set; }
        public bool IsUp { get; set; }
        public double RunningDeviceFactor { get; set; } = 1;
        public string Software { get; set; }
        public string Pool { get; set; }
        public string Coin { get; set; }
    }

    /// <summary>
    /// A miner's figures over one time slot; Timestamp is the slot's start in seconds since 1970
    /// (UTC) and Uptime the share of the slot the miner was up (0 to 1).
    /// </summary>
    public class StatsEntry
    {
        public int Timestamp { get; set; }
        public int MinerId { get; set; }
        public double Hashrate { get; set; }
        public int Temperature { get; set; }
        public int ExtraTemp { get; set; }
        public double Revenue { get; set; }
        public double Profit { get; set; }
        public int Power { get; set; }
        public double Uptime { get; set; }
    }

    /// <summary>
    /// Time slots of TimestampInterval seconds, counted from 1970 (UTC).
    /// </summary>
    public class TimestampHelper
    {
        private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        public TimestampHelper(int timestampInterval)
        {
            TimestampInterval = timestampInterval > 0 ? timestampInterval : 60;
        }

        public int TimestampInterval { get; }

        public int ToTimestamp(DateTime utc)
        {
            return (int)(utc - Epoch).TotalSeconds;
        }

        public DateTime ToDateTime(int timestamp)
        {
            return Epoch.AddSeconds(timestamp);
        }

        /// <summary>
        /// The start of the slot the time falls in.
        /// </summary>
        public int GetSlot(DateTime utc)
        {
            int ts = ToTimestamp(utc);
            return ts - (ts % TimestampInterval);
        }

        /// <summary>
        /// The time one second on, so a range ending at it includes the second itself.
        /// </summary>
        public DateTime DateTimeWithOneSecond(DateTime utc)
        {
            return utc.AddSeconds(1);
        }
    }

    public class GenerateOptions
    {
        public DateTime FromTimeUtc { get; set; }
        public DateTime ToTimeUtc { get; set; }
        public int ResolutionSeconds { get; set; }
        public TimestampHelper TimestampHelper { get; set; }
        public ExportFieldType ExportFields { get; set; }
    }

    public class StatsHistoryMiner
    {
        public int MinerId { get; set; }
        /// <summary> Share of the samples in which the miner was up, 0 to 1. </summary>
        public double Uptime { get; set; }
        /// <summary> Average power in watts. </summary>
        public double Power { get; set; }
    }

    public class StatsHistoryEntry
    {
        public List<StatsHistoryMiner> MinerStatsEntries { get; } = new List<StatsHistoryMiner>();
    }
}
