/*
 * Keeps per-miner uptime figures for the last 24 hours and the last 30 days, cached in two
 * dictionaries keyed by miner ID. PossibleRun is the entry point: once it passes a series of
 * gates, FetchStatistics queries the statistics store for every miner, but only for the windows
 * whose uptime column is configured. GetUptimeDays1 and GetUptimeDays30 only read the caches and
 * never touch the store, so they return whatever the last successful fetch stored.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CaldeRia.App.Shared.Application;
using CaldeRia.App.Shared.Mining;
using CaldeRia.App.Shared.Settings;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.ResourceAccess.Data.Statistics;
using GARVARO.Infrastructure;

namespace CaldeRia.App.Shared.Intelligence.History
{
    public class UptimeHistory : IUptimeHistory
    {
        private readonly TimedBlocker m_recentContextBlocker = new TimedBlocker(0, 10);
        private readonly TimedBlocker m_historyBlocker = new TimedBlocker(30, 0);
        private ConcurrentDictionary<int, double> m_uptimeHistory1 = new ConcurrentDictionary<int, double>();
        private ConcurrentDictionary<int, double> m_uptimeHistory30 = new ConcurrentDictionary<int, double>();
        private ConfigData m_configData = ObjectContainer.Get<ConfigData>();

        public UptimeHistory()
        {
        }

        /// <summary>
        /// Declared async void, so callers cannot await it or see its exceptions; any failure
        /// inside the try ends in the catch below and is logged. A fetch runs only when the app is
        /// not recently started, both blockers pass and at least one uptime column is shown.
        /// </summary>
        public async void PossibleRun()
        {
            try
            {
                var applContext = ObjectContainer.Get<IApplContext>();
                if (applContext.RecentlyStarted())
                    return;

                if (!m_recentContextBlocker.TryPass())
                    return;

                if (!ColumnRequired())
                    return;

                if (!m_historyBlocker.TryPass())
                    return;

                await FetchStatistics();
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }
        }

        private bool ColumnRequired()
        {
            return ColumnRequiredForDays1() || ColumnRequiredForDays30();
        }

        /// <summary>
        /// Only the DisplayProperties column type can ask for uptime; any other column type yields
        /// false, so nothing is fetched for that window.
        /// </summary>
        private bool ColumnRequiredForDays1()
        {
            if (m_configData.InfoColumnSettings.ColumnType == Settings.InfoColumn.InfoColumnType.DisplayProperties)
                return m_configData.InfoColumnSettings.ColumnList.Exists(d => d.PropertyType == Settings.InfoColumn.MiningInfoType.MiningUptimeDays1);

            return false;
        }

        private bool ColumnRequiredForDays30()
        {
            if (m_configData.InfoColumnSettings.ColumnType == Settings.InfoColumn.InfoColumnType.DisplayProperties)
                return m_configData.InfoColumnSettings.ColumnList.Exists(d => d.PropertyType == Settings.InfoColumn.MiningInfoType.MiningUptimeDays30);

            return false;
        }

        private async Task FetchStatistics()
        {
            if (ColumnRequiredForDays1())
                await FetchUptime24Hours();

            if (ColumnRequiredForDays30())
                await FetchUptime30Days();
        }

        private async Task FetchUptime24Hours()
        {
            var collection = ObjectContainer.Get<IMinerCollection>();
            var miners = collection.GetAllMiners();

            // 1445 minutes is 24 hours plus the 5-minute offset used for `to`, so the window spans
            // exactly 24 hours and ends five minutes ago.
            var from = DateTime.UtcNow.AddMinutes(-1445);
            var to = DateTime.UtcNow.AddMinutes(-5);

            var entry = await ObjectContainer.Get<IStatisticsStore>().GetStatsHistoryAsync(new HashSet<int>(miners.Select(d => d.ID).ToList()), from, to);
            // A null result makes the comparison null, which is false, so a failed or empty query
            // leaves the cache unchanged.
            if (entry?.MinerStatsEntries.Count > 0)
            {
                foreach (var minerStats in entry.MinerStatsEntries)
                {
                    // Values are overwritten but never removed, so a miner missing from this
                    // result keeps its earlier uptime.
                    m_uptimeHistory1.AddOrUpdate(minerStats.MinerId, minerStats.Uptime, (d, h) => minerStats.Uptime);
                }
            }
        }

        private async Task FetchUptime30Days()
        {
            var collection = ObjectContainer.Get<IMinerCollection>();
            var miners = collection.GetAllMiners();

            // 43205 minutes is 30 × 1440 plus 5, giving a 30-day window that ends five minutes
            // ago, matching the 24-hour one.
            var from = DateTime.UtcNow.AddMinutes(-43205);
            var to = DateTime.UtcNow.AddMinutes(-5);

            var entry = await ObjectContainer.Get<IStatisticsStore>().GetStatsHistoryAsync(new HashSet<int>(miners.Select(d => d.ID).ToList()), from, to);
            if (entry?.MinerStatsEntries.Count > 0)
            {
                foreach (var minerStats in entry.MinerStatsEntries)
                {
                    m_uptimeHistory30.AddOrUpdate(minerStats.MinerId, minerStats.Uptime, (d, h) => minerStats.Uptime);
                }
            }
        }

        public double GetUptimeDays1(int minerId)
        {
            // TryGetValue leaves uptime at 0 for a miner not yet fetched, so an unknown ID reads
            // as 0 rather than failing.
            m_uptimeHistory1.TryGetValue(minerId, out double uptime);
            return uptime;
        }

        public double GetUptimeDays30(int minerId)
        {
            m_uptimeHistory30.TryGetValue(minerId, out double uptime);
            return uptime;
        }
    }
}
