/*
 * Caches one power figure per miner from the statistics history so that scripts can read power
 * usage by miner ID. Init must run first: it looks up every known miner over a window given in
 * minutes before now. For example, Init(60, 0) covers the last hour. GetPowerUsage then reads only
 * that cache, and each Init clears it before refilling.
 */
using CaldeRia.App.Shared.Integrations.Weather;
using CaldeRia.App.Shared.Mining;
using CaldeRia.Infrastructure.Contracts;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.ResourceAccess.Data.Statistics;
using CaldeRia.ScriptInterface;
using GARVARO.Infrastructure;
using GARVARO.Infrastructure.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;

namespace CaldeRia.App.Shared.Intelligence.Scripting.Features
{
    public class MiningHistoryProvider : IMiningHistoryProvider
    {
        /// <summary>
        /// Maps miner ID to power as an int. It is filled only by Init, so it is empty until Init
        /// has run.
        /// </summary>
        private Dictionary<int, int> powerUsageDict = new Dictionary<int, int>();


        public MiningHistoryProvider()
        {
        }

        public void Init(int minutesAgoFrom, int minutesAgoTo)
        {
            powerUsageDict.Clear();

            StatsHistoryEntry statsLog;
            List<MinerBase> allMinersBase = ObjectContainer.Get<IMinerCollection>().GetAllMiners();
            DateTime dtFrom = DateTime.UtcNow.AddMinutes(-minutesAgoFrom);
            DateTime dtTo = DateTime.UtcNow.AddMinutes(-minutesAgoTo);

            statsLog = ObjectContainer.Get<IStatisticsStore>().GetStatsHistory(
                                new System.Collections.Generic.HashSet<int>(allMinersBase.Select(d => d.ID).ToList()), dtFrom, dtTo);

            // A null statsLog makes the comparison false, so the cache stays empty.
            if (statsLog?.MinerStatsEntries.Count > 0)
            {
                foreach (StatsHistoryMiner m in statsLog.MinerStatsEntries)
                {
                    // A miner that appears more than once is overwritten, so its last entry wins.
                    // Convert.ToInt32 rounds the power value.
                    this.powerUsageDict[m.MinerId] = Convert.ToInt32(m.Power);
                }
            }
        }

        /// <summary>
        /// Returns 0 for unknown miners, before any Init, and when the window had no data, so 0
        /// does not always mean idle.
        /// </summary>
        public long GetPowerUsage(int minerId)
        {
            int powerUsage;

            if (powerUsageDict.TryGetValue(minerId, out powerUsage))
                return powerUsage;

            return 0;
        }
    }
}
