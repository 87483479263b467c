/*
 * Runs hashrate benchmarks for one managed miner over a list of algorithm and engine entries, and
 * reports the measured rates through events. GetBenchmarkList builds candidate entries from the
 * profile's algorithm settings, preferred engines and pools, and flags the ones that cannot be
 * shown. Start stores the chosen options in fields and launches a background thread that
 * benchmarks each selected entry in turn. For each entry a BenchmarkCommand is sent through a
 * command facade, and the thread blocks on an AutoResetEvent. The BenchmarkEvent handler for the
 * same miner signals that event when a final result arrives, or the wait times out. The handler
 * and the thread share benchmarkHashRate and the current algorithm and engine fields.
 */
using CaldeRia.App.Shared.Application.Security;
using CaldeRia.App.Shared.CommandProcessing;
using CaldeRia.App.Shared.OnlineServices;
using CaldeRia.App.Shared.ProfitSwitching;
using CaldeRia.App.Shared.ProfitSwitching.Profile;
using CaldeRia.App.Shared.Services;
using CaldeRia.Infrastructure;
using CaldeRia.Infrastructure.Components;
using CaldeRia.Infrastructure.Components.Currency;
using CaldeRia.Infrastructure.Contracts.Commands;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.Pool;
using CaldeRia.Infrastructure.Contracts.Settings;
using CaldeRia.Infrastructure.Engines.Common.Engine;
using CaldeRia.Infrastructure.Engines.SoftwareDefs;
using CaldeRia.Infrastructure.Entities.Engines;
using CaldeRia.Infrastructure.Mining.Currency;
using GARVARO.Infrastructure;
using System;
using System.Collections.Generic;
using System.Threading;

namespace CaldeRia.App.Shared.Benchmark
{
    /// <summary>
    /// Works on one miner for its whole life. The constructor subscribes to a shared event source
    /// and switches on diagnostics, so Dispose must be called afterwards to undo both.
    /// </summary>
    public class BenchmarkManager
    {
        /// <summary>
        /// Raised through OutputStatus on the benchmark thread, once per entry, with a single-algo
        /// or dual-algo label followed by the "Algo n/m: " note.
        /// </summary>
        public event EventHandler<string> StatusMessage;

        /// <summary>
        /// Raised for partial results from the event handler and once per finished single-algo run,
        /// always with the most recent benchmarkHashRate.
        /// </summary>
        public event EventHandler<HashRateUpdate> HashRateUpdated;

        /// <summary>
        /// Raised only after a dual-algo run. The profit algorithm in the update is
        /// StandardAlgorithms.Unknown.
        /// </summary>
        public event EventHandler<HashRateUpdate> DualHashRateUpdated;

        /// <summary>
        /// Raised once at the end of ProcessThread, whether the list finished, was cancelled, or
        /// every entry failed.
        /// </summary>
        public event EventHandler Completed;

        /// <summary>
        /// Carries maxTime in seconds, raised before each entry is benchmarked.
        /// </summary>
        public event EventHandler<int> ProgressMaxUpdated;

        /// <summary>
        /// Set by the handler when a non-partial result arrives. It is Reset before each command is
        /// sent, so a signal left over from an earlier run cannot end the next wait early.
        /// </summary>
        private readonly AutoResetEvent benchmarkCompleted = new AutoResetEvent(false);
        
        /// <summary>
        /// Written by the event handler and read by the benchmark thread. A timeout replaces it
        /// with an empty HashRate.
        /// </summary>
        private HashRate benchmarkHashRate = new HashRate();

        private ManagedMiner miner;

        private ProfitProfile selectedProfile;

        private List<BenchmarkEntry> selectedBenchmarkEntryList;

        private readonly IAlgorithmManager algorithmManager = ObjectContainer.Get<IAlgorithmManager>();

        private readonly IAppSoftwareDefinitionManager softwareDefinitionManager = ObjectContainer.Get<IAppSoftwareDefinitionManager>();

        private readonly ISecurityManager securityManager = ObjectContainer.Get<ISecurityManager>();

        private readonly IProfitProfileManager profitProfileManager = ObjectContainer.Get<IProfitProfileManager>();

        private readonly IServiceAdapterEvents serviceAdapterEvents = ObjectContainer.Get<IServiceAdapterEvents>();

        /// <summary>
        /// Diagnostics is switched on for the miner while this manager exists. The handler ignores
        /// events for any other miner ID.
        /// </summary>
        public BenchmarkManager(ManagedMiner miner)
        {
            this.miner = miner;
            miner.IsDiagnostics = true;
            serviceAdapterEvents.BenchmarkEvent += serviceAdapterEvents_BenchmarkEvent;
        }

        /// <summary>
        /// Reverses both steps of the constructor. Without this call the handler stays attached to
        /// the shared event source.
        /// </summary>
        public void Dispose()
        {
            serviceAdapterEvents.BenchmarkEvent -= serviceAdapterEvents_BenchmarkEvent;
            miner.IsDiagnostics = false;
        }

        private bool selectedBenchmarkOffline;

        private string additionalCommandLineStr;

        private bool selectedApplyOverclocking;

        private List<int> benchmarkOnlyGpuIdxList;

        /// <summary>
        /// Benchmark length in seconds, chosen per entry in BenchmarkAlgo. A duration that matches
        /// none of its branches keeps the previous value, which is 0 before the first entry.
        /// </summary>
        private int maxTime;

        private BenchmarkPoolMode selectedPoolMode;

        private PoolBase selectedCustomPool;

        private BenchmarkDuration selectedBenchmarkDuration;

        /// <summary>
        /// Checked only after an entry finishes, so cancelling never cuts short a running
        /// benchmark. Start clears it.
        /// </summary>
        private bool cancelBenchmarkNow = false;

        public void CancelNow()
        {
            cancelBenchmarkNow = true;
        }

        /// <summary>
        /// Picks pools by mode. SingleCustom with a null customPool falls through to the last
        /// branch. AllProfit passes false as the first argument and then prunes the result.
        /// </summary>
        private List<SinglePool> GenerateBenchmarkPoolList(BenchmarkPoolMode poolMode, PoolBase customPool, SwitchingProfile switchingProfile)
        {
            List<SinglePool> poolList;
            if (poolMode == BenchmarkPoolMode.SingleCustom && customPool != null)
            {
                poolList = customPool.GetAll();
            }
            else if (poolMode == BenchmarkPoolMode.AllProfit)
            {
                poolList = ObjectContainer.Get<IOnlineServiceManager>().GetAllEnabledPools(false, switchingProfile, true);

                // A predefined pool survives only if its online service flag is enabled in the
                // switching profile or it has a worker name.
                poolList.RemoveAll(x => x.IsPredefined && !switchingProfile.EnabledPools.HasFlag(x.OnlineServiceType) && string.IsNullOrEmpty(x.WorkerName));
            }
            else
            {
                poolList = ObjectContainer.Get<IOnlineServiceManager>().GetAllEnabledPools(true, switchingProfile, true);
            }
            return poolList;
        }

        /// <summary>
        /// Also stores selectedProfile and adds default AlgorithmSettings to the caller's profile
        /// for each known algorithm it lacks, so the profile object is changed by this call.
        /// </summary>
        public List<BenchmarkEntry> GetBenchmarkList(ProfitProfile selectedProfile, bool benchmarkOffline, bool includeDisabledAlgorithms, BenchmarkPoolMode poolMode, PoolBase customPool)
        {
            this.selectedProfile = selectedProfile;

            List<BenchmarkEntry> list = new List<BenchmarkEntry>();

            SwitchingProfile effectiveSwitchingProfile = profitProfileManager.GetEffectiveSwitchingProfile(selectedProfile);

            List<SinglePool> poolList = GenerateBenchmarkPoolList(poolMode, customPool, effectiveSwitchingProfile);

            foreach (AlgorithmInfo algorithmInfo in algorithmManager.GetCombinedList(true))
            {
                // Guarantees every algorithm from the combined list gets at least one entry below,
                // even if it was never configured.
                if(selectedProfile.AlgorithmSettingsList.Find(x => x.Algorithm == algorithmInfo.Algorithm) == null)
                {
                    selectedProfile.AlgorithmSettingsList.Add(new AlgorithmSettings(algorithmInfo.Algorithm));
                }
            }
            
            foreach (AlgorithmSettings algorithmSettings in selectedProfile.AlgorithmSettingsList)
            {
                // One entry is produced per preferred engine setting, so a single algorithm can
                // yield several entries.
                foreach (ProfitEngineSettings engineSetting in profitProfileManager.GetPreferredEngineSettingList(selectedProfile, algorithmSettings.Algorithm, true))
                {
                    ProfitEngineSettings preferredEngineSettings = engineSetting;

                    // First pool for this algorithm. It is null when no pool offers it, and that
                    // matters only for online benchmarks.
                    var singlePool = poolList.Find(x => x.GetAlgorithm() == algorithmSettings.Algorithm);
                    bool isDualAlgo = false;

                    // With no engine setting for the algorithm, a dual-mining algorithm falls back
                    // to the engine preferred for StandardAlgorithms.Unknown and is marked dual.
                    // Any other algorithm stays without settings and is hidden below.
                    if (preferredEngineSettings == null)
                    {
                        bool isDualMiningAlgorithm = softwareDefinitionManager.IsDualMiningAlgorithm(algorithmSettings.Algorithm, false);
                        if (isDualMiningAlgorithm)
                        {
                            isDualAlgo = true;
                            preferredEngineSettings = profitProfileManager.GetPreferredEngineSettings(selectedProfile, StandardAlgorithms.Unknown);
                        }
                    }

                    // Stays null when no engine settings exist. The feature checks below then
                    // receive a null engine type.
                    string engineType = preferredEngineSettings != null ? softwareDefinitionManager.GetEffectiveEngine(preferredEngineSettings.EngineType, false, false) : null;
                    
                    var algorithmInfo = algorithmManager.GetCombinedAlgorithmInfo(algorithmSettings.Algorithm, false);

                    // An offline benchmark needs no pool, but only counts when the engine
                    // advertises the OfflineBenchmark feature.
                    bool isOfflineBenchmark = benchmarkOffline && softwareDefinitionManager.HasFeature(engineType, EngineFeatures.OfflineBenchmark, false);

                    // Enabled requires both the profile's flag and the algorithm info's own
                    // enabled state.
                    var algorithmEnabled = algorithmSettings.Enabled && algorithmInfo!=null && algorithmInfo.IsEnabled();

                    // Hidden when info or settings are missing, when an online run has no pool, or
                    // when the algorithm is disabled and disabled algorithms are excluded. For
                    // example, an enabled algorithm with an engine but no pool, with
                    // benchmarkOffline false, gives IsMissingPool true and CanShow false.
                    if (algorithmInfo == null || preferredEngineSettings == null || (singlePool == null && !isOfflineBenchmark) || (!algorithmEnabled && !includeDisabledAlgorithms))
                    {
                        //Mark as algorithm not available for this engine or if the pool list doesn't have this algorithm
                        Logger.LogMessage("Algorithm not available: " + algorithmSettings.Algorithm + "---" + engineType + "---" + (preferredEngineSettings != null));
                        // Hidden entries are still returned so the caller can show why. EngineType
                        // may be null here.
                        var benchmarkEntry = new BenchmarkEntry(preferredEngineSettings?.EngineType, algorithmSettings, isDualAlgo);
                        benchmarkEntry.IsMissingPool = singlePool == null;
                        benchmarkEntry.CanShow = false;
                        benchmarkEntry.AlgorithmDisabled = !algorithmEnabled;

                        list.Add(benchmarkEntry);
                    }
                    else if (!softwareDefinitionManager.HasFeature(engineType, EngineFeatures.Benchmark, false))
                    {
                        //Add algorithms which can't be benchmarked
                        BenchmarkEntry benchmarkEntry = new BenchmarkEntry(preferredEngineSettings?.EngineType, algorithmSettings, isDualAlgo);
                        // The engine runs the algorithm but lacks the Benchmark feature, so the
                        // entry is kept but hidden.
                        benchmarkEntry.IsNotBenchmarkable = true;
                        benchmarkEntry.CanShow = false;
                        list.Add(benchmarkEntry);
                    }
                    else
                    {
                        // Only this branch yields an entry that ProcessThread can actually run.
                        list.Add(new BenchmarkEntry(preferredEngineSettings.EngineType, algorithmSettings, isDualAlgo));
                    }
                }
            }

            return list;
        }

        /// <summary>
        /// Returns at once. The thread reads these fields throughout the run, so they should stay
        /// unchanged until Completed is raised.
        /// </summary>
        public void Start(ProfitProfile selectedProfile, BenchmarkDuration benchmarkDuration, List<int> selectedGpuList, List<BenchmarkEntry> selectedBenchmarkEntryList, bool benchmarkOffline, string additionalCommandLine, bool applyOverclocking, BenchmarkPoolMode poolMode, PoolBase customPool)
        {
            cancelBenchmarkNow = false;

            this.selectedProfile = selectedProfile;
            selectedBenchmarkDuration = benchmarkDuration;
            benchmarkOnlyGpuIdxList = selectedGpuList;
            this.selectedBenchmarkEntryList = selectedBenchmarkEntryList;
            selectedBenchmarkOffline = benchmarkOffline;
            additionalCommandLineStr = additionalCommandLine;
            selectedApplyOverclocking = applyOverclocking;
            selectedPoolMode = poolMode;
            selectedCustomPool = customPool;

            // As a background thread, it does not keep the process alive if the application exits
            // mid-run.
            Thread benchmarkThread = new Thread(ProcessThread) { Name = "Benchmark manager", IsBackground = true };
            benchmarkThread.Start();
        }

        private void ProcessThread()
        {
            // The pool list is rebuilt from the stored settings rather than reused from
            // GetBenchmarkList, so it reflects pools as they are when the run starts.
            List<SinglePool> poolList = GenerateBenchmarkPoolList(selectedPoolMode, selectedCustomPool, profitProfileManager.GetEffectiveSwitchingProfile(selectedProfile));

            int benchmarkEntryIdx = 0;

            int algoCount = selectedBenchmarkEntryList.Count;

            foreach (BenchmarkEntry benchmarkEntry in selectedBenchmarkEntryList)
            {
                // One-based counter for the status note. For example, the second of five entries
                // gives "Algo 2/5: ".
                benchmarkEntryIdx++;
                try
                {
                    // The engine settings are looked up again by the entry's EngineType. If that
                    // engine is no longer among the preferred settings, the entry is skipped
                    // silently.
                    var enginePreferredSettings = profitProfileManager.GetPreferredEngineSettingList(selectedProfile, benchmarkEntry.GetAlgorithm(), true).Find(x => x.EngineType == benchmarkEntry.EngineType);
                    
                    if (enginePreferredSettings == null)
                    {
                        continue;
                    }

                    BenchmarkAlgo(benchmarkEntry.EngineType, benchmarkEntry.GetAlgorithm(), poolList, enginePreferredSettings, "Algo " + benchmarkEntryIdx.ToString() + "/" + algoCount.ToString() + ": ");
                }
                catch (Exception ex)
                {
                    // A failing entry is only logged, and the loop goes on to the next one.
                    Logger.LogException(ex);
                }

                // Also reached after skipped or failed entries, so a cancel takes effect at the
                // next entry boundary.
                if(cancelBenchmarkNow)
                {
                    break;
                }
            }

            Completed?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Read by the event handler to tag partial updates, because it receives no algorithm or
        /// engine itself.
        /// </summary>
        private string currentBenchmarkAlgorithm;
        private string currentBenchmarkEngine;

        /// <summary>
        /// Sets the duration, decides between a single-algo and a dual-algo run, sends the command,
        /// and blocks until a result or a timeout. benchmarkHashRate is then reported.
        /// </summary>
        private void BenchmarkAlgo(string engineType, string algorithm, List<SinglePool> poolList, ProfitEngineSettings profitEngineSettings, string benchmarkNoteStr)
        {
            currentBenchmarkAlgorithm = algorithm;
            currentBenchmarkEngine = engineType;

            // Passed to BenchmarkCommand along with maxTime. For example, Precise gives maxTime
            // 300 and 160 here, while every fixed length from ten minutes up uses maxTime for
            // both.
            int startClockingExtraSeconds = 0;
            if (selectedBenchmarkDuration == BenchmarkDuration.Immediate)
            {
                maxTime = 180;
                startClockingExtraSeconds = 30;
            }
            else if(selectedBenchmarkDuration == BenchmarkDuration.Precise)
            {
                maxTime = 300;
                startClockingExtraSeconds = 160;
            }
            else if (selectedBenchmarkDuration == BenchmarkDuration.Minutes10)
            {
                maxTime = 600;
                startClockingExtraSeconds = maxTime;
            }
            else if (selectedBenchmarkDuration == BenchmarkDuration.Minutes20)
            {
                maxTime = 1200;
                startClockingExtraSeconds = maxTime;
            }
            else if (selectedBenchmarkDuration == BenchmarkDuration.Hour1)
            {
                maxTime = 3600;
                startClockingExtraSeconds = maxTime;
            }
            else if (selectedBenchmarkDuration == BenchmarkDuration.Hour2)
            {
                maxTime = 7200;
                startClockingExtraSeconds = maxTime;
            }
            else if (selectedBenchmarkDuration == BenchmarkDuration.Hour5)
            {
                maxTime = 18000;
                startClockingExtraSeconds = maxTime;
            }
            else if (selectedBenchmarkDuration == BenchmarkDuration.Hour10)
            {
                maxTime = 36000;
                startClockingExtraSeconds = maxTime;
            }

            // The progress maximum is given in seconds, matching maxTime.
            ProgressMaxUpdated?.Invoke(this, maxTime);

            // A run is dual only when the engine factory allows dual benchmarks for the engine,
            // the algorithm is not Unknown, and the engine lists it among its dual algorithms.
            bool isDualMineBenchmark = EngineFactory.CanBenchmarkDualMine(profitEngineSettings.EngineType) && algorithm != StandardAlgorithms.Unknown && GetEngineDualAlgoList(profitEngineSettings.EngineType).Contains(algorithm);

            //Single Algo benchmark
            if (!isDualMineBenchmark || poolList.Find(x=> x.GetAlgorithm() == StandardAlgorithms.Unknown) == null)
            {
                // Reached for plain algorithms, and also for dual-capable ones when no pool has
                // the Unknown algorithm. In that case the algorithm is benchmarked alone.
                OutputStatus("Single-algo Benchmark: " + algorithmManager.GetAlgorithmName(algorithm, false) + benchmarkNoteStr);

                SinglePool singlePool = poolList.Find(x => x.GetAlgorithm() == algorithm);

                BenchmarkCommand benchmarkCommand = new BenchmarkCommand(algorithm, benchmarkOnlyGpuIdxList, startClockingExtraSeconds, maxTime);
                SetCommandValues(benchmarkCommand, profitEngineSettings, algorithm);

                // Without a pool the command goes out with an empty PoolList, which is the offline
                // case allowed by GetBenchmarkList.
                if (singlePool != null)
                {
                    benchmarkCommand.PoolList.Add(singlePool.ID);
                }
                
                // Clears any stale signal before the command starts, so only this run's result can
                // end the wait.
                this.benchmarkCompleted.Reset();

                StartBenchAndWaitResult(benchmarkCommand);

                // The wait allows 50 seconds beyond maxTime. For example, Immediate gives (180 +
                // 50) × 1000 = 230000 ms. The longest setting, 36050000 ms, still fits in an int.
                if (!this.benchmarkCompleted.WaitOne((this.maxTime  + 50)* 1000))
                {
                    this.benchmarkHashRate = new HashRate();
                }
                
                // Clears any signal that arrives after the wait, so it cannot satisfy a later
                // entry's wait.
                this.benchmarkCompleted.Reset();
                
                this.HashRateUpdated?.Invoke(this, new HashRateUpdate(engineType, algorithm, this.benchmarkHashRate));

                // A one-second pause separates consecutive runs on the miner.
                Thread.Sleep(1000);
            }
            //DUAL Algo benchmark
            else
            {
                //First algorithm is profit algo where the external pool for this algo is used
                string profitAlgorithm = StandardAlgorithms.Unknown;

                // The pool for Unknown goes first in PoolList and the pool for the entry's own
                // algorithm second.
                string dualAlgorithm = algorithm;

                OutputStatus("Dual-algo Benchmark: " + dualAlgorithm + benchmarkNoteStr);

                // Cannot be null here, because this branch is taken only when a pool with the
                // Unknown algorithm exists.
                var singlePool = poolList.Find(x => x.GetAlgorithm() == profitAlgorithm);

                // If no pool matches the dual algorithm, reading its ID below throws.
                // ProcessThread logs that exception and moves to the next entry.
                var singlePool_external = poolList.Find(x => x.GetAlgorithm() == dualAlgorithm);

                BenchmarkCommand benchmarkCommand = new BenchmarkCommand(dualAlgorithm, benchmarkOnlyGpuIdxList, startClockingExtraSeconds, maxTime);
                SetCommandValues(benchmarkCommand, profitEngineSettings, dualAlgorithm);

                // DualAlgorithm is set only on this path. Type repeats what SetCommandValues
                // already assigned.
                benchmarkCommand.EngineSettings.Type = profitEngineSettings.EngineType;
                benchmarkCommand.EngineSettings.DualAlgorithm = dualAlgorithm;
                benchmarkCommand.PoolList.Add(singlePool.ID);
                benchmarkCommand.PoolList.Add(singlePool_external.ID);
                
                this.benchmarkCompleted.Reset();

                StartBenchAndWaitResult(benchmarkCommand);

                // As in the single-algo path, a timeout resets benchmarkHashRate to an empty
                // HashRate, so a stale or partial figure is never reported for this entry.
                if (!this.benchmarkCompleted.WaitOne((this.maxTime + 50) * 1000))
                {
                    this.benchmarkHashRate = new HashRate();
                }
                
                this.benchmarkCompleted.Reset();
                
                // Reports the profit and dual algorithms together with the single HashRate, whose
                // DualHashrate was filled by the handler.
                this.DualHashRateUpdated?.Invoke(this, new HashRateUpdate(engineType, profitAlgorithm, dualAlgorithm, this.benchmarkHashRate));

                Thread.Sleep(1000);
            }
        }

        /// <summary>
        /// Only sends the command and does not wait; the blocking happens in BenchmarkAlgo on
        /// benchmarkCompleted. A new facade is created for each call and carries the application
        /// audit user.
        /// </summary>
        private void StartBenchAndWaitResult(BenchmarkCommand benchmarkCommand)
        {
            var commandFacade=ObjectContainer.Get<IMinerCmdFacadeFactory>().Create(false,false,true,false, securityManager.GetApplicationAuditUser());

            commandFacade.RunBenchmark(miner, benchmarkCommand);
        }
        
        /// <summary>
        /// An engine with no effective info yields an empty list, so Contains is false and the run
        /// stays single-algo.
        /// </summary>
        private AlgorithmList GetEngineDualAlgoList(string engine)
        {
            EngineInfo EngineEngineInfo = softwareDefinitionManager.GetEffectiveEngineInfo(engine, false);

            return EngineEngineInfo?.GetDualAlgorithmList() ?? new AlgorithmList();
        }

        /// <summary>
        /// Fills the command from the profit engine settings, the miner, and the profile's settings
        /// for this algorithm. Per-algorithm command-line text is appended after the global parts.
        /// </summary>
        private void SetCommandValues(BenchmarkCommand benchmarkCommand, ProfitEngineSettings profitEngineSettings, string algorithm)
        {
            benchmarkCommand.OfflineBenchmark = selectedBenchmarkOffline;
            benchmarkCommand.EngineSettings.Algorithm = algorithm;

            //Profit command line
            benchmarkCommand.EngineSettings.AutoDownload = profitEngineSettings.AutoDownload;
            benchmarkCommand.EngineSettings.EnginePath = profitEngineSettings.EnginePath;
            benchmarkCommand.EngineSettings.Type = profitEngineSettings.EngineType;

            //Specified command line
            benchmarkCommand.CommandLineParams = profitEngineSettings.CommandLineParams + " " + miner.ProfitCommandLineParams + " " + (additionalCommandLineStr ?? string.Empty);

            // Copies the engine's miner config file entries into the command's own list.
            CloneHelper.CopyFromBasicList<MinerConfigFileSettings>(profitEngineSettings.MinerConfigFileSettings, benchmarkCommand.MinerConfigFileSettings);
            
            //Executable
            if (miner.IsManagedProfitMiner())
            {
                // A managed profit miner uses its profit-specific executable override; other
                // miners use their own engine settings.
                benchmarkCommand.EngineSettings.UseCustomExecutable = miner.ProfitUseCustomExecutable;
                benchmarkCommand.EngineSettings.CustomExecutable = miner.ProfitCustomExecutable;
            }
            else
            {
                benchmarkCommand.EngineSettings.UseCustomExecutable = miner.EngineSettings.UseCustomExecutable;
                benchmarkCommand.EngineSettings.CustomExecutable = miner.EngineSettings.CustomExecutable;
            }

            // For dual runs the algorithm here is the dual algorithm. If the profile has no
            // settings for it, every step inside the if below is skipped.
            AlgorithmSettings algorithmSettings = selectedProfile.AlgorithmSettingsList.Find(x => x.Algorithm == algorithm);

            if (algorithmSettings != null)
            {
                // Each of the start, delay and stop profiles uses the algorithm-specific profile
                // when its Use flag is set. Otherwise a managed profit miner's defaults apply, and
                // failing both the command's values are left as they are.
                if (selectedApplyOverclocking)
                {
                    if (algorithmSettings.UseStartClockingProfile)
                    {
                        //Algo specific
                        benchmarkCommand.UseStartClockingProfile = algorithmSettings.UseStartClockingProfile;
                        benchmarkCommand.StartClockingProfile = algorithmSettings.StartClockingProfile;
                        benchmarkCommand.StartClockingProfileType = algorithmSettings.StartClockingProfileType;
                    }
                    else if (miner.IsManagedProfitMiner())
                    {
                        //Default
                        benchmarkCommand.UseStartClockingProfile = miner.ProfitUseStartClockingProfile;
                        benchmarkCommand.StartClockingProfile = miner.ProfitStartClockingProfile;
                        benchmarkCommand.StartClockingProfileType = miner.ProfitStartClockingProfileType;
                    }

                    if (algorithmSettings.UseDelayClockingProfile)
                    {
                        //Algo specific
                        benchmarkCommand.UseDelayClockingProfile = algorithmSettings.UseDelayClockingProfile;
                        benchmarkCommand.DelayClockingProfile = algorithmSettings.DelayClockingProfile;
                        benchmarkCommand.DelayClockingProfileType = algorithmSettings.DelayClockingProfileType;
                    }
                    else if (miner.IsManagedProfitMiner())
                    {
                        //Default
                        benchmarkCommand.UseDelayClockingProfile = miner.ProfitUseDelayClockingProfile;
                        benchmarkCommand.DelayClockingProfile = miner.ProfitDelayClockingProfile;
                        benchmarkCommand.DelayClockingProfileType = miner.ProfitDelayClockingProfileType;
                    }

                    if (algorithmSettings.UseStopClockingProfile)
                    {
                        //Algo specific
                        benchmarkCommand.UseStopClockingProfile = algorithmSettings.UseStopClockingProfile;
                        benchmarkCommand.StopClockingProfile = algorithmSettings.StopClockingProfile;
                        benchmarkCommand.StopClockingProfileType = algorithmSettings.StopClockingProfileType;
                    }
                    else if (miner.IsManagedProfitMiner())
                    {
                        //Default
                        benchmarkCommand.UseStopClockingProfile = miner.ProfitUseStopClockingProfile;
                        benchmarkCommand.StopClockingProfile = miner.ProfitStopClockingProfile;
                        benchmarkCommand.StopClockingProfileType = miner.ProfitStopClockingProfileType;
                    }
                }

                if (!string.IsNullOrEmpty(algorithmSettings.AdditionalCommandLine))
                {
                    // Appended last, after the engine, miner and user command-line parts.
                    benchmarkCommand.CommandLineParams += " " + algorithmSettings.AdditionalCommandLine;
                }

                // Copied whether or not overclocking is applied.
                benchmarkCommand.RunAsAdmin = algorithmSettings.RunAsAdmin;

                benchmarkCommand.OverrideRunAsAdmin = algorithmSettings.OverrideRunAsAdmin;

                if(miner.IsManagedProfitMiner() && algorithmSettings.BatchCommands != null)
                {
                    // Merges the algorithm's batch commands with the miner's custom ones, and only
                    // for managed profit miners.
                    benchmarkCommand.BatchCommands= BatchCommands.GetEffectiveBatchCommands(algorithmSettings.BatchCommands, miner.ProfitCustomBatchCommands);
                }
            }

            //GPU Mapping
            benchmarkCommand.UseGpuMapping = miner.UseGpuMapping;
            // A new list is made, so the command does not share the miner's GpuOrderList instance.
            benchmarkCommand.GpuOrderList = new List<int>(miner.GpuOrderList);

            Logger.LogMessage("Benchmarking Algorithm:" + algorithm + " with " + benchmarkCommand.EngineSettings.AsString());
        }

        private void OutputStatus(string text)
        {
            // Raised on the calling thread, which here is the benchmark thread.
            StatusMessage?.Invoke(this, text);
        }

        /// <summary>
        /// Runs on whatever thread raises BenchmarkEvent. Rates are rounded to two decimals; for
        /// example, 123.456 becomes Math.Round(12345.6) / 100 = 123.46. Math.Round uses
        /// midpoint-to-even by default.
        /// </summary>
        private void serviceAdapterEvents_BenchmarkEvent(object sender, BenchmarkEventArgs e)
        {
            // Events without a miner, or for another miner, are ignored.
            if (e.Miner != null && e.Miner.ID == this.miner.ID)
            {
                NumberFormatHelper.ParseHashrate(e.HashRate.Hashrate, out double hashRateNum, out MetricPrefix hashRatePrefix);

                NumberFormatHelper.ParseHashrate(e.HashRate.DualHashrate, out double dualHashRateNum, out MetricPrefix dualHashRatePrefix);

                this.benchmarkHashRate = new HashRate(Math.Round(hashRateNum * 100) / 100, hashRatePrefix);

                this.benchmarkHashRate.DualHashrate = Math.Round(dualHashRateNum * 100) / 100;
                this.benchmarkHashRate.DualMetric = dualHashRatePrefix;

                // Power usage is copied without rounding.
                this.benchmarkHashRate.PowerUsage = e.HashRate.PowerUsage;

                if(e.IsPartialUpdate)
                {
                    // Partial results only refresh the display, tagged with the current algorithm
                    // and engine, and do not end the wait.
                    this.HashRateUpdated?.Invoke(this, new HashRateUpdate(currentBenchmarkEngine, currentBenchmarkAlgorithm, this.benchmarkHashRate));
                }
                else
                {
                    // A final result wakes the benchmark thread blocked in BenchmarkAlgo.
                    this.benchmarkCompleted.Set();
                }
            }
        }
    }
}
