/*
 * Keeps two hashrate samples per miner for hashrate-trend rules: a recent one and a longer history
 * one. PossibleRun can be called at any time, but it passes through a chain of gates before it
 * refreshes anything. The gates are: the application has not recently started, the short run
 * blocker passes, an enabled rule uses a HashrateTrendTrigger, and the longer refresh blocker
 * passes. A refresh loads both windows from the statistics store and then replaces both
 * dictionaries. The getters read those dictionaries.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using CaldeRia.App.Shared.Application;
using CaldeRia.App.Shared.CollectionManagers;
using CaldeRia.App.Shared.Mining;
using CaldeRia.App.Shared.Rules;
using CaldeRia.App.Shared.Rules.RuleTrigger;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Entities.Data;
using CaldeRia.ResourceAccess.Data.Statistics;
using GARVARO.Infrastructure;

namespace CaldeRia.App.Shared.Intelligence.History
{
    public class HashrateTrend : IHashrateTrend
    {
        private readonly TimedBlocker runBlocker = new TimedBlocker(1);
        private readonly TimedBlocker refreshBlocker = new TimedBlocker(30);
        private Dictionary<int, List<double>> currentHashrates = new Dictionary<int, List<double>>();
        private Dictionary<int, List<double>> historyHashrates = new Dictionary<int, List<double>>();

        /// <summary>
        /// Declared async void, so callers cannot await it. All exceptions are caught and logged
        /// here, because otherwise they would escape unobserved.
        /// </summary>
        public async void PossibleRun()
        {
            try
            {
                if (ObjectContainer.Get<IApplContext>().RecentlyStarted())
                {
                    return;
                }

                if (!runBlocker.TryPass())
                {
                    return;
                }

                if (!IsHashrateTrendRuleInUse())
                {
                    return;
                }

                // Tried only after the rule check succeeds, so the refresh blocker is used up only
                // when a trend rule actually needs data.
                if (!refreshBlocker.TryPass())
                {
                    return;
                }

                await RefreshAsync();
            }
            catch (Exception e)
            {
                Logger.LogException(e);
            }
        }

        /// <summary>
        /// Returns true if any enabled rule has at least one HashrateTrendTrigger. The break only
        /// ends the scan of that rule's triggers.
        /// </summary>
        private bool IsHashrateTrendRuleInUse()
        {
            var ruleList = ObjectContainer.Get<IUserRuleCM>().GetAllCopy();
            bool anyRBOInUse = false;

            foreach (var rule in ruleList)
            {
                if (!rule.Enabled)
                {
                    continue;
                }

                if (rule.TriggerList?.Count > 0)
                {
                    foreach (var trigger in rule.TriggerList)
                    {
                        if (trigger is HashrateTrendTrigger)
                        {
                            anyRBOInUse = true;
                            break;
                        }
                    }
                }
            }

            return anyRBOInUse;
        }

        /// <summary>
        /// Returns the stored list itself, not a copy. An unknown miner gets a new empty list.
        /// </summary>
        public List<double> GetCurrentHashrates(int minerId)
        {
            if (currentHashrates.TryGetValue(minerId, out var retList))
            {
                return retList;
            }

            return new List<double>();
        }

        public List<double> GetHistoryHashrates(int minerId)
        {
            if (historyHashrates.TryGetValue(minerId, out var retList))
            {
                return retList;
            }

            return new List<double>();
        }

        /// <summary>
        /// Both loads finish before either field is assigned, so the getters never see a new
        /// current set paired with an old history set.
        /// </summary>
        private async Task RefreshAsync()
        {
            var current = await LoadHashratesAsync(minutesBack: 240, minimumUptimeMinutes: 60);
            // 1440 * 7 = 10080, passed as minutesBack, with 1440 passed as minimumUptimeMinutes.
            var history = await LoadHashratesAsync(minutesBack: 1440 * 7, minimumUptimeMinutes: 1440);
            currentHashrates = current;
            historyHashrates = history;
        }

        [SuppressMessage("ReSharper", "PossibleMultipleEnumeration")]
        private async Task<Dictionary<int, List<double>>> LoadHashratesAsync(int minutesBack, int minimumUptimeMinutes)
        {
            var minerSC = ObjectContainer.Get<IMinerCollection>();
            var allMiners = minerSC.GetAllMiners();
            var retDictionary = new Dictionary<int, List<double>>();

            // minutesBack and minimumUptimeMinutes are passed through as the store's second and
            // third arguments, using 3600-second buckets and offset 0.
            var hashrateData = await GetMergedStatsAsync(allMiners, minutesBack, minimumUptimeMinutes, 3600, 0);

            foreach (var kvp in hashrateData)
            {
                foreach (var stat in kvp.Value)
                {
                    int minerId = stat.MinerId;
                    // Every miner that appears in the stats gets an entry, even if none of its
                    // samples qualify.
                    if (!retDictionary.ContainsKey(minerId))
                    {
                        retDictionary.Add(minerId, new List<double>());
                    }

                    // Keeps only buckets with a positive hashrate and an uptime of at least 0.98.
                    if (stat.Hashrate > 0 && stat.Uptime >= 0.98)
                    {
                        retDictionary[minerId].Add(stat.Hashrate);
                    }
                }
            }

            return retDictionary;
        }

        private async Task<SortedDictionary<int, List<StatsEntry>>> GetMergedStatsAsync(List<MinerBase> miners, int periodStart, int periodEnd, int bucketSeconds, int offset)
        {
            return await ObjectContainer.Get<IStatisticsStore>().GetMergedAsync(miners, periodStart, periodEnd, bucketSeconds, ExportFieldType.Hashrate, offset);
        }
    }
}
