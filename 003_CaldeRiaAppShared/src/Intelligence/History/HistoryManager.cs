/*
 * Samples every miner on a dedicated thread about every five seconds. Each sample goes both to a
 * persistent statistics store and to an in-memory history buffer per miner ID. Run must be called
 * once after construction: it initializes the store, resumes merging for all current miner IDs and
 * starts the worker loop, which calls PrepareShutdown on the store when the loop ends.
 * GetHistoryForMiner and GetSnapshotForMiner read the in-memory buffers under the same lock the
 * worker uses. GetLongTermHistory queries the store and merges the results into time slots. A
 * settings change rebuilds the store only when the collection interval changes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CaldeRia.App.Shared.Application;
using CaldeRia.App.Shared.Application.SettingsProvider;
using CaldeRia.App.Shared.ClientServer.Interfaces;
using CaldeRia.App.Shared.Coins;
using CaldeRia.App.Shared.Coins.Calculators;
using CaldeRia.App.Shared.Mining;
using CaldeRia.App.Shared.Mining.Calculators;
using CaldeRia.App.Shared.Settings;
using CaldeRia.Infrastructure.Contracts.Devices;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.Pool;
using CaldeRia.Infrastructure.Contracts.Status;
using CaldeRia.ResourceAccess.Data.Statistics;
using GARVARO.Infrastructure;
using GARVARO.Infrastructure.Utils;

namespace CaldeRia.App.Shared.Intelligence.History
{
    public class HistoryManager : IHistoryManager, IHistoryCS
    {
        /// <summary>
        /// In-memory history per miner ID, created on first sample; the worker thread and readers
        /// touch it only while holding m_historyLock.
        /// </summary>
        private Dictionary<int, MinerHistoryBuffer> m_minerHistoryBuffers = new Dictionary<int, MinerHistoryBuffer>();
        private readonly object m_historyLock = new object();
        private ProfitCalculator m_profitCalculator = new ProfitCalculator();
        private ConfigData m_settings;
        private IStatisticsStore m_statisticsStore;
        private IApplContext m_applContext;

        /// <summary>
        /// Dependencies come from ObjectContainer, so they must be registered before this is
        /// constructed; the settings handler is attached here, before Run.
        /// </summary>
        public HistoryManager()
        {
            m_settings = ObjectContainer.Get<ConfigData>();
            m_statisticsStore = ObjectContainer.Get<IStatisticsStore>();
            m_applContext = ObjectContainer.Get<IApplContext>();
            m_applContext.SettingsChanged += SettingsChanged;
            
        }

        private void SettingsChanged(object sender, EventArgs e)
        {
            // Compares the store's current timestamp interval with one built from the new
            // resolution setting; the store is reinitialized only when they differ, so unrelated
            // settings changes keep existing data.
            var prevTimestampHelper = m_statisticsStore.GetTimestampHelper();
            var freqTimestampHelper = new TimestampHelper(m_settings.PerformanceHistorySettings.DataCollectionResolution);

            if (prevTimestampHelper.TimestampInterval != freqTimestampHelper.TimestampInterval)
            {
                var allMiners = ObjectContainer.Get<IMinerCollection>().GetAllMiners();

                // The store is rebuilt for the IDs of all miners known at this moment.
                m_statisticsStore.ReInitializeStoreAsync(freqTimestampHelper, allMiners.Select(d => d.ID).ToList());
            }
        }

        public void Run()
        {
            var freqTimestampHelper = m_settings.PerformanceHistorySettings.DataCollectionResolution;
            
            // The resolution setting is passed as is; the same setting feeds the TimestampHelper
            // compared in SettingsChanged.
            m_statisticsStore.InitializeStore(freqTimestampHelper);

            m_statisticsStore.ContinueMerge(ObjectContainer.Get<IMinerCollection>().GetAllMiners().Select(d => d.ID).ToList());

            // A foreground thread keeps the process alive until the loop sees shutdown, so
            // PrepareShutdown below gets to run.
            var thread = new Thread(ThreadLogic) { Name = "HistoryManager", IsBackground = false };
            thread.Start();
        }

        private long GetPollInterval()
        {
            return 1000 * 5;
        }
        
        private void ThreadLogic()
        {
            var sw = new Stopwatch();
            sw.Start();
            int perfCounter = 0;
            int performancePolicy = 2;

            // Each pass sleeps one second, so the five-second interval is checked about once a
            // second and a tick can come up to about a second late.
            while (!ObjectContainer.Get<IShutdownToken>().IsShuttingDown)
            {
                if (sw.ElapsedMilliseconds >= GetPollInterval())
                {
                    sw.Restart();
                    try
                    {
                        // Even when writeEntry is false, WriteHistoryDataStatic still runs and
                        // fills the in-memory buffers; only the store write is skipped.
                        var writeEntry = !m_applContext.IsStatisticsPerformanceMode() && m_settings.PerformanceHistorySettings.Enabled;
                        if (writeEntry && m_settings.PerformanceMode)
                        {
                            // In performance mode only every second eligible tick writes:
                            // perfCounter 0 writes, 1 skips, 2 writes, so with a 5 s poll samples
                            // reach the store about every 10 s.
                            writeEntry = (perfCounter % performancePolicy) == 0;
                            perfCounter++;
                        }
                        WriteHistoryDataStatic(writeEntry);
                    }
                    catch (Exception ex)
                    {
                        // A failing tick is logged and the loop continues with the next interval.
                        GARVARO.Infrastructure.Logger.LogException(ex, true);
                    }
                }
                ObjectContainer.Get<IShutdownToken>().SleepSecondsObserveShutdown(1);
            }

            try
            {
                GARVARO.Infrastructure.Logger.LogMessage("Preparing Shutdown (Sqlite) wait..");
                m_statisticsStore.PrepareShutdown();
                GARVARO.Infrastructure.Logger.LogMessage("Preparing Shutdown (Sqlite) done..");
            }
            catch (Exception ex)
            {
                GARVARO.Infrastructure.Logger.LogException(ex, true, "ThreadLogic exception (shutdown)");
            }
        }

        private void WriteHistoryDataStatic(bool collectStatsSample)
        {
            var timestamp = DateTime.UtcNow;
            var allMiners = ObjectContainer.Get<IMinerCollection>().GetAllMiners();
            // 11 in high-performance mode, otherwise 21; it only takes effect when a miner's
            // buffer is first created, so later mode changes don't resize existing buffers.
            var defaultHistoryAverage = (m_applContext.IsHighPerformanceMode() ? 10 : 20) + 1;
            var collectChipTemp = m_settings.PerformanceHistorySettings.UseChipTemperature;
            var collectValidHashing = Singleton<CustomFeatures>.Instance.IsHashingTime;
            int minerId;
            RevenueProfitPair pair;
            HistoryItem item;

            foreach (MinerBase miner in allMiners)
            {
                minerId = miner.ID;
                pair = null;
                var managedMiner = miner as ManagedMiner;

                // True only for a managed miner whose last profit-switch restart was more than 15
                // seconds ago; external miners bypass this check in the next condition.
                bool recentlyUpdated = managedMiner != null && managedMiner.LastProfitSwitchRestartUtc.AddSeconds(15) < DateTime.UtcNow;

                // A store sample needs the write flag, an application past its start-up phase, and
                // either an external miner or a managed one that passed the restart check above.
                if (collectStatsSample && !m_applContext.RecentlyStarted() && (miner.Type == MinerType.External || recentlyUpdated))
                {
                    var minerStatus = miner.StatusUpdate?.MinerStatus;
                    if (miner.Enabled && miner.ValidateStatusUpdate() && minerStatus != null)
                    {
                        pair = m_profitCalculator.ProfitPerDayBtc(miner);
                        var temp = 0;
                        // Chip temperature is used only for external miners when enabled; a result
                        // of 0 falls back to the highest device temperature.
                        if (collectChipTemp && miner.Type == MinerType.External)
                        {
                            temp = miner.GetChipTemperatures().Max;
                        }

                        if (temp == 0)
                        {
                            temp = miner.GetDeviceTemperatures().Max;
                        }

                        var deviceStatusList = miner.StatusUpdate?.DeviceStatusList;
                        var runningDeviceFactor = 1d;
                        // Example: 3 devices hashing out of 4 expected gives 0.75; 5 of 4 would
                        // give 1.25 and is capped at 1; an expected count of 0 leaves the factor
                        // at 1.
                        if (Singleton<CustomFeatures>.Instance.IsHistoryExpectedDevices && miner.Type == MinerType.Managed && deviceStatusList?.Count > 0)
                        {
                            var count = deviceStatusList.Count(add => add.State == DeviceState.Hashing);
                            var expectedDeviceCount = (miner as ManagedMiner).ExpectedDeviceCount;
                            if (expectedDeviceCount > 0)
                            {
                                runningDeviceFactor = (double)count / (double)expectedDeviceCount;
                            }

                            if (runningDeviceFactor > 1)
                            {
                                runningDeviceFactor = 1;
                            }
                        }

                        // Without a profit pair an empty sample is written, as in the no-status
                        // case below.
                        m_statisticsStore.Add(minerId, pair == null ? new InputStatsSample() :
                                              new InputStatsSample
                                              {
                                                  Hashrate = minerStatus.KHash5s,
                                                  MaxTemp = temp,
                                                  ExtraTemp = miner.GetAvgPicTemperature(),
                                                  Profit = pair.Profit,
                                                  Revenue = pair.Revenue,
                                                  Power = SafeConvert.ToInt32(pair.PowerUsage),
                                                  IsUp = collectValidHashing ? miner.IsHashingState : miner.IsRunningState,
                                                  RunningDeviceFactor = runningDeviceFactor,
                                                  Software = miner.EngineType,
                                                  Pool = PoolBase.UrlStripProtocol(miner.PrimaryAssumePool?.Url, true),
                                                  Coin = pair.Coin
                                              });
                    }
                    else
                    {
                        // A disabled miner or one without a valid status still gets an empty
                        // sample, so the store has an entry for every miner on each write tick.
                        m_statisticsStore.Add(minerId, new InputStatsSample());
                    }
                }

                // Buffers are created on every tick, whether or not a store sample was written.
                MinerHistoryBuffer minerHistoryDic;
                lock (m_historyLock)
                {
                    if (!m_minerHistoryBuffers.TryGetValue(minerId, out minerHistoryDic))
                    {
                        minerHistoryDic = new MinerHistoryBuffer(defaultHistoryAverage);
                        m_minerHistoryBuffers.Add(minerId, minerHistoryDic);
                    }
                }

                // The item always carries the timestamp; for a disabled or invalid miner it is
                // added with no values, so gaps stay visible in the buffer.
                item = new HistoryItem(timestamp);
                if (miner.Enabled && miner.ValidateStatusUpdate())
                {
                    item.Speed = miner.StatusUpdate.MinerStatus.KHash5s;
                    item.MinerStatus = new MinerStatusHistory(miner.StatusUpdate.MinerStatus);
                    item.Temperature = miner.GetDeviceTemperatures().Max;
                    item.ChipTemperature = miner.GetChipTemperatures().Max;
                    // Reuses the pair computed for the store sample when there is one, so profit
                    // is calculated at most once per miner per tick.
                    if (pair == null)
                    {
                        pair = m_profitCalculator.ProfitPerDayBtc(miner);
                    }
                    if (pair != null)
                    {
                        item.Revenue = pair.Revenue;
                        item.Profit = pair.Profit;
                        item.PowerUsage = pair.PowerUsage;
                    }
                    item.ExtraTemperature = miner.GetAvgPicTemperature();
                }

                lock (m_historyLock)
                {
                    minerHistoryDic.AddHistoryItem(item);
                }
            }

            // Auto-clean and AddDone run only after a round that wrote store samples, using the
            // current SaveDays setting.
            if (collectStatsSample)
            {
                m_statisticsStore.SetAutoClean(m_settings.PerformanceHistorySettings.SaveDays);
                m_statisticsStore.AddDone();
            }
        }

        /// <summary>
        /// Returns a completed task holding null when the miner has no buffer yet or the buffer
        /// can't cover the requested minutes.
        /// </summary>
        public Task<List<HistoryItem>> GetHistoryForMiner(int minerId, int lastMinutes)
        {
            lock (m_historyLock)
            {
                if (m_minerHistoryBuffers.TryGetValue(minerId, out var minerHistoryDic))
                {
                    if (minerHistoryDic.Available(lastMinutes))
                    {
                        return Task.FromResult(minerHistoryDic.GetInRange(lastMinutes));
                    }
                }
            }
            return Task.FromResult((List<HistoryItem>)null);
        }

        /// <summary>
        /// Null when the miner has no buffer; otherwise the buffer decides what secondsAgo returns.
        /// </summary>
        public HistoryItem GetSnapshotForMiner(int minerId, int secondsAgo)
        {
            lock (m_historyLock)
            {
                if (m_minerHistoryBuffers.TryGetValue(minerId, out var minerHistoryDic))
                {
                    return minerHistoryDic.GetSnapshot(secondsAgo);
                }
            }

            return null;
        }

        private async Task<SortedDictionary<int, List<StatsEntry>>> GetTimeSlotsRanged(List<MinerBase> minerList, int minutes, int resolutionSeconds, int mode)
        {
            int offsetSeconds = 5;
            // The offset is applied through AddMinutes, so for minutes = 60 the range starts 65
            // minutes before now; toTimeUtc holds this earlier bound and is used as FromTimeUtc
            // below.
            var toTimeUtc = DateTime.UtcNow.AddMinutes((-minutes) - offsetSeconds);
            var fromTimeUtc = DateTime.UtcNow;

            // The store's own timestamp helper is used both for the query and for the merge, so
            // both work on its slot boundaries.
            var timestampHelper = m_statisticsStore.GetTimestampHelper();
            var idList = minerList.Select(d => d.ID).ToList();

            var queryOptions = new GenerateOptions
            {
                FromTimeUtc = toTimeUtc,
                ToTimeUtc = fromTimeUtc,
                ResolutionSeconds = resolutionSeconds,
                TimestampHelper = timestampHelper
            };

            var minerDic = await m_statisticsStore.GetIntervalAsync(new HashSet<int>(idList), queryOptions, mode);
            var result = new SortedDictionary<int, List<StatsEntry>>();
            
            // When the store returns null, an empty dictionary is returned instead of null.
            if (minerDic != null)
            {
                var mergeGenerator = new MergeGenerator();

                // The merge upper bound goes through DateTimeWithOneSecond on the store's helper,
                // and the configured export fields are passed to the merge.
                var options = new  GenerateOptions
                {
                    TimestampHelper = timestampHelper,
                    FromTimeUtc = toTimeUtc,
                    ToTimeUtc = timestampHelper.DateTimeWithOneSecond(fromTimeUtc),
                    ResolutionSeconds = resolutionSeconds,
                    ExportFields = m_settings.PerformanceHistorySettings.ExportFields
                };
                result = mergeGenerator.CreateMerge(minerList, minerDic, options);
            }
            return result;
        }

        public async Task<List<StatsEntry>> GetLongTermHistory(List<MinerBase> minerList, int minutes, int resolutionSeconds)
        {
            // Mode 3 is used for the multi-miner query; each returned slot's entries are then
            // combined into one StatsEntry.
            var result = await GetTimeSlotsRanged(minerList, minutes, resolutionSeconds, 3);

            var list = new List<StatsEntry>();

            if (result != null)
            {
                foreach (var segment in result)
                {
                    var item = new TotalHistoryItems();
                    foreach (var sample in segment.Value)
                    {
                        // Zero or negative temperatures are left out of the average: readings of
                        // 60 and 0 give 60, not 30.
                        if (sample.Temperature > 0)
                        {
                            item.Temperature.AddSample(sample.Temperature);
                        }
                        item.PowerUsage.AddSample(sample.Power);
                        item.Profit.AddSample(sample.Profit);
                        item.Revenue.AddSample(sample.Revenue);
                        item.Speed.AddSample(sample.Hashrate);
                    }

                    var entry = new StatsEntry();
                    entry.Temperature = SafeConvert.ToInt32(item.Temperature.GetAvg());
                    // Power, profit, revenue and hashrate are summed across the slot's entries, so
                    // two miners at 100 W and 150 W give 250 W.
                    entry.Power = SafeConvert.ToInt32(item.PowerUsage.Total);
                    entry.Profit = item.Profit.Total;
                    entry.Revenue = item.Revenue.Total;
                    entry.Hashrate = item.Speed.Total;
                    // The slot key becomes the timestamp, and the sorted dictionary keeps the
                    // output in ascending key order.
                    entry.Timestamp = segment.Key;

                    list.Add(entry);
                }
            }

            return list;
        }

        public async Task<List<StatsEntry>> GetLongTermHistory(MinerBase miner, int minutes, int resolutionSeconds)
        {
            // Mode 0 with a single miner; the first entry of each slot is taken as is, and empty
            // slots are skipped rather than added as zeros.
            var result = await GetTimeSlotsRanged(new List<MinerBase> { miner }, minutes, resolutionSeconds, 0);

            var list = new List<StatsEntry>();

            foreach (var segment in result)
            {
                if (segment.Value.Count > 0)
                {
                    list.Add(segment.Value[0]);
                }
            }

            return list;
        }

        #region history cleanup

        /// <summary>
        /// A null list does nothing; keepDays is passed unchanged to the store for each miner, 0 by
        /// default.
        /// </summary>
        public void CleanupMiners(List<MinerBase> miners, int keepDays = 0)
        {
            if (miners != null)
            {
                foreach (var item in miners)
                {
                    m_statisticsStore.CleanupByMinerId(item.ID, keepDays);
                }
            }
        }

        /// <summary>
        /// The store's size is read synchronously and wrapped in an already completed task.
        /// </summary>
        public Task<long> GetDataSize()
        {
            return Task.FromResult(m_statisticsStore.GetDataSize());
        }

        #endregion
    }
}
