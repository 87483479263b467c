/*
 * Runs a background loop that, about once a second, finds miners whose status query interval has
 * elapsed and refreshes their status in parallel through a ThreadManager batch. For each due
 * miner, UpdateMinerStatus builds a fresh StatusUpdate from the miner's API, system data and MAC
 * sources, then publishes it. During that batch UpdateMinerStatus sets ShouldPing on disconnected
 * external miners, and the loop reads that flag afterwards to ping them in a second batch. Also
 * forwards single commands, raw requests, connection tests and scans to the API controller that
 * ApiProcessorFactory picks for a miner or for an engine and hardware pair.
 */
using CaldeRia.Branding;
using CaldeRia.Infrastructure;
using CaldeRia.Infrastructure.Components.Asic;
using CaldeRia.Infrastructure.Components.CloudConnect;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.Status;
using CaldeRia.Infrastructure.Engines;
using CaldeRia.Infrastructure.Engines.Common;
using CaldeRia.Infrastructure.Engines.Common.Api;
using CaldeRia.Infrastructure.Engines.SoftwareDefs;
using CaldeRia.Service.Platform;
using CaldeRia.Service.Core.Components;
using CaldeRia.Service.Core.Settings;
using GARVARO.Infrastructure;
using GARVARO.Infrastructure.Network;
using GARVARO.Infrastructure.Utils;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

internal sealed class MinerStatusMonitor : IApiController, ICloudApiController
{
    private static object syncRoot = new object();
    /// <summary>
    /// Read once when the status thread starts, after its initial wait. UpdateMinerStatus copies it
    /// into every managed miner's status.
    /// </summary>
    private string primaryMacAddress;
    private ConsoleLogHelper consoleLogHelper = new ConsoleLogHelper();
    /// <summary>
    /// Gates the periodic MAC collection so it runs only when TryPass succeeds, not on every loop
    /// cycle.
    /// </summary>
    private TimedBlocker macCollectBlocker = new TimedBlocker(2, 0);
    /// <summary>
    /// Gates the batch summary log message in the same way.
    /// </summary>
    private TimedBlocker statusLogBlocker = new TimedBlocker(10, 0);
    private DeviceStatusMapper deviceStatusMapper = new DeviceStatusMapper();
    private ApiBatchRunner apiBatchRunner = new ApiBatchRunner();
    private IServiceSoftwareDefinitionManager softwareDefinitionManager = ObjectContainer.Get<IServiceSoftwareDefinitionManager>();

    /// <summary>
    /// Starts the status loop on a named background thread, so it does not keep the process alive,
    /// then initializes the batch runner. The loop sleeps 5 seconds before its first cycle.
    /// </summary>
    public void Start3()
    {
        new Thread(new ThreadStart(this.StatusThreadLoop)) { Name = "StatusUpdate", IsBackground = true }.Start();
        this.apiBatchRunner.Initialize();
    }

    public ApiResult ExecuteCommand(MinerBase miner, ApiCommand command, string deviceId, ApiRequestSettings requestSettings)
    {
        return ApiProcessorFactory.GetController(miner).ExecuteNonQuery(miner, command, deviceId, requestSettings);
    }

    /// <summary>
    /// Pretty-prints the response when it parses as a JSON object. An array or non-JSON text makes
    /// JObject.Parse throw; that exception is swallowed, so such responses come back unchanged.
    /// Null or empty responses are returned as they are.
    /// </summary>
    public string ExecuteRequest(MinerBase miner, string requestCommand, string deviceId)
    {
        string raw = ApiProcessorFactory.GetController(miner).SendRequest(miner, requestCommand, deviceId);
        if (!string.IsNullOrEmpty(raw))
        {
            try
            {
                raw = JObject.Parse(raw).ToString();
            }
            catch (System.Exception)
            {
            }
        }

        return raw;
    }

    public void ScheduleQueries(int minerId, List<int> affectedDeviceIds)
    {
        this.apiBatchRunner.StartControlling(minerId, affectedDeviceIds);
    }

    private void StatusThreadLoop()
    {
        //wait a few seconds for services to be started
        Singleton<CoreContext>.Instance.GetShutdownManager().SleepSecondsObserveShutdown(5);

        //cache mac address
        this.primaryMacAddress = MacAddressHelper.GetPrimary();

        Logger.LogMessage("Initialized StatusThread");
        int lt = 0;
        while (!Singleton<CoreContext>.Instance.GetShutdownManager().IsShuttingDown)
        {
            // Settings are read again every cycle and clamped, so changes apply without a restart.
            // For example, an interval of 5000 becomes 2000 and a thread count of 5 becomes 10.
            int ls = LimitHelper.LimitToRange(PersistentConfig<ServiceData>.Data.MinerSettings.GlobalMinerSettings.ProcessBatchInterval, 0, 2000);
            int batchSize = LimitHelper.LimitToRange(PersistentConfig<ServiceData>.Data.MinerSettings.GlobalMinerSettings.ProcessBatchThreadCount, 10, 200);
            // lt holds the last applied thread count and starts at 0. Because batchSize is at
            // least 10, the first cycle always applies it, and later cycles reapply only when the
            // setting changes.
            if (lt != batchSize)
            {
                lt = batchSize;
                // Raises the pool minimum to the batch size plus 22 worker threads; for example, a
                // batch size of 50 gives 72.
                ThreadPool.SetMinThreads(batchSize + 22, 8);
                Logger.LogInfo(string.Format("process batch with {0} threads, {1} wait time", batchSize, ls));
            }

            ThreadManager tHandler = new ThreadManager(batchSize);
            try
            {
                // Takes a snapshot with ToList, so the loop and the later filters work on one
                // fixed set of miners for the whole cycle.
                List<MinerBase> miners = Singleton<CoreContext>.Instance.MinerController.GetAllMiners().ToList();
                foreach (MinerBase miner in miners)
                {
                    try
                    {
                        //skip cloud connected externals
                        if (miner.Type == MinerType.External && miner.CloudConnected)
                        {
                            continue;
                        }

                        //reset flag
                        miner.ControlState.ShouldPing = false;
                        // Interval in seconds. It is the larger of the global minimum and the
                        // miner's own interval, and managed miners use the global setting instead
                        // when it is not below the minimum. Example: with a minimum of 10 and a
                        // miner setting of 5, the interval is 10; a managed miner with a global
                        // setting of 30 uses 30.
                        int qpl = Math.Max(Singleton<CoreContext>.Instance.MinQueryInterval, miner.StatusQueryInterval);
                        if (miner.Type == MinerType.Managed)
                        {
                            if (PersistentConfig<ServiceData>.Data.MinerSettings.GlobalMinerSettings.StatusQueryInterval >=
                                Singleton<CoreContext>.Instance.MinQueryInterval)
                            {
                                qpl = PersistentConfig<ServiceData>.Data.MinerSettings.GlobalMinerSettings.StatusQueryInterval;
                            }
                        }

                        //fix time into the future
                        if (miner.LastStatusUpdateUtc > DateTime.UtcNow.AddMinutes(2))
                        {
                            miner.LastStatusUpdateUtc = DateTime.UtcNow;
                        }

                        //disabled external miner, no status query
                        if (miner.Type == MinerType.External && !miner.Enabled)
                        {
                            // Disabled external miners are never queried. Once per interval they
                            // are marked not pingable and disconnected, and a control state change
                            // is raised.
                            if (miner.LastStatusUpdateUtc.AddSeconds(qpl) < DateTime.UtcNow)
                            {
                                miner.ControlState.PingState = PingState.NotPingable;
                                miner.SetControlApiState(MinerApiState.Disconnected, "Ping disabled");
                                Singleton<CoreContext>.Instance.MinerController.MinerCommandController.TriggerControlStateChanged(miner);
                                miner.LastStatusUpdateUtc = DateTime.UtcNow;
                            }
                        }
                        else
                        {
                            // The timestamp is set when the miner is queued, and UpdateMinerStatus
                            // sets it again when it finishes.
                            if (miner.LastStatusUpdateUtc.AddSeconds(qpl) < DateTime.UtcNow)
                            {
                                tHandler.AddAction(() => { this.UpdateMinerStatus(miner); });
                                miner.LastStatusUpdateUtc = DateTime.UtcNow;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failure for one miner is logged and the loop moves on to the rest.
                        Logger.LogException(ex, false, miner + " - random checker failure");
                    }
                }

                // Runs the queued status updates using the clamped batch interval, then logs the
                // batch count before Clear resets the manager for the ping phase.
                tHandler.RunAndWait(ls);
                if (this.statusLogBlocker.TryPass())
                {
                    Logger.LogMessage("Processed OtherStatus with Batch: " + tHandler.Count() + ", Total: " + miners.Count);
                }

                tHandler.Clear();

                // Must run after RunAndWait, because the ShouldPing flags are set inside
                // UpdateMinerStatus. In the shown code, only external miners get the flag.
                if (PersistentConfig<ServiceData>.Data.MinerSettings.GlobalMinerSettings.PingDisconnected)
                {
                    List<MinerBase> externalsForBulkPing = miners.Where((m) => { return m.Enabled && m.ControlState.ShouldPing; }).ToList();
                    var sl = DateTime.UtcNow;
                    foreach (var miner in externalsForBulkPing)
                    {
                        tHandler.AddAction(() =>
                        {
                            this.PingExternalMiner(miner as ExternalMiner);
                        });
                    }

                    tHandler.RunAndWait();
                    tHandler.Clear();
                    if (externalsForBulkPing.Count > 0)
                    {
                        Logger.LogInfo("Externals queued for Ping: " + externalsForBulkPing.Count + " , time: " +
                                       Math.Round((DateTime.UtcNow - sl).TotalMilliseconds));
                    }
                }

                if (PersistentConfig<ServiceData>.Data.MinerSettings.GlobalMinerSettings.CollectMacAddress ||
                    PersistentConfig<ServiceData>.Data.MinerSettings.GlobalMinerSettings.EnableNetworkScanMacAddress)
                {
                    if (this.macCollectBlocker.TryPass())
                    {
                        // Only external miners for which ValidateStatusAndStatsUpdate returns true
                        // are passed on for MAC address population.
                        var hasStats = miners.Where((m) => m.Type == MinerType.External && m.ValidateStatusAndStatsUpdate()).Cast<ExternalMiner>().ToList();
                        Singleton<CoreContext>.Instance.GetMacAddressManager().PopulateMacAddresses(hasStats);
                    }
                }
            }
            catch (Exception ex)
            {
                // A cycle-level failure is logged, and the loop still sleeps and tries again.
                Logger.LogException(ex, true);
            }

            Singleton<CoreContext>.Instance.GetShutdownManager().SleepSecondsObserveShutdown(1);
        }
    }

    /// <summary>
    /// Sets the ping state from a single ping of the miner's hostname and raises a control state
    /// change either way.
    /// </summary>
    public void PingExternalMiner(ExternalMiner miner)
    {
        //ping this
        if (NetHelper.PingHost(miner.GetHostname(), 1000))
        {
            miner.ControlState.PingState = PingState.Responsive;
        }
        else
        {
            miner.ControlState.PingState = PingState.NonResponsive;
        }

        Singleton<CoreContext>.Instance.MinerController.MinerCommandController.TriggerControlStateChanged(miner);
    }

    /// <summary>
    /// Order matters: linked objects and the instance id are restored first, then the fresh
    /// StatusUpdate is filled, trimmed, timestamped and published, and finally the ping flag is
    /// decided.
    /// </summary>
    public void UpdateMinerStatus(MinerBase miner)
    {
        miner.UpdateLinkedObjects();

        this.RestoreApiInstanceId(miner);
        // Each call replaces the miner's previous StatusUpdate; s refers to the same new object.
        miner.StatusUpdate = new StatusUpdate(miner.ID);
        StatusUpdate s = miner.StatusUpdate;
        if (miner.Type == MinerType.Managed)
        {
            s.SystemStatus = Singleton<CoreContext>.Instance.GetSystemStatus(miner as ManagedMiner);
            s.MacAddress = this.primaryMacAddress;
        }

        // All external miners are queried, but managed miners only when enabled; a disabled
        // managed miner publishes just its system status and MAC address.
        if (miner.Type == MinerType.External || (miner.Type == MinerType.Managed && miner.ControlState.State == MinerState.Enabled))
        {
            this.QueryMinerApi(miner, ref s);
        }

        if (miner.Type == MinerType.Managed && miner.ControlState.State == MinerState.Enabled)
        {
            //attach console output
            this.consoleLogHelper.AttachConsoleOutput(miner, ref s);

            //apply cpu temperatures
            this.deviceStatusMapper.ApplyCpuTemperatures(ref s);

            //Update GPU info
            this.deviceStatusMapper.MapGpuStatusToDevices(miner as ManagedMiner, ref s);
        }

        // Falls back to the MAC manager only when the API supplied no MAC, stats are present and
        // AsicHelper does not classify the hardware as Ant19-style.
        if (miner.Type == MinerType.External && string.IsNullOrEmpty(s.MacAddress))
        {
            if (PersistentConfig<ServiceData>.Data.MinerSettings.GlobalMinerSettings.CollectMacAddress ||
                PersistentConfig<ServiceData>.Data.MinerSettings.GlobalMinerSettings.EnableNetworkScanMacAddress)
            {
                if (s?.StatsStatus != null && !AsicHelper.IsAnt19Style(s.StatsStatus.KnownHardware))
                {
                    s.MacAddress = Singleton<CoreContext>.Instance.GetMacAddressManager().GetMacAddressForMinerId(miner.ID);
                }
            }
        }

        // Drops the raw API payloads before publishing and keeps the parsed status fields.
        if (PersistentConfig<ServiceData>.Data.MinerSettings.GlobalMinerSettings.ReduceNetworkData)
        {
            s.CoinStatusRaw = null;
            s.ConfigStatusRaw = null;
            s.DeviceStatusRaw = null;
            s.MinerStatusRaw = null;
            s.NotifyStatusRaw = null;
            s.PoolStatusRaw = null;
            s.StatsStatusRaw = null;
        }

        miner.LastStatusUpdateUtc = DateTime.UtcNow;

        Singleton<CoreContext>.Instance.MinerController.MinerCommandController.TriggerUpdatedStatus(s);

        //ping disconnected externals
        if (PersistentConfig<ServiceData>.Data.MinerSettings.GlobalMinerSettings.PingDisconnected
         && miner.Type == MinerType.External && miner.ControlState != null && miner.ControlState.ApiState == MinerApiState.Disconnected)
        {
            miner.ControlState.ShouldPing = true;
        }
        else
        {
            miner.ControlState.PingState = PingState.NotPingable;
            Singleton<CoreContext>.Instance.MinerController.MinerCommandController.TriggerControlStateChanged(miner);
        }
    }

    /// <summary>
    /// Reuses the instance id stored for a managed miner. A stored value of 0 means none, and the
    /// miner's current InstanceId is then kept.
    /// </summary>
    private void RestoreApiInstanceId(MinerBase miner)
    {
        if (miner is ManagedMiner)
        {
            //See if we have an existing ApiInstanceId
            int existingInstance = 0;
            ManagedMiner mMiner = miner as ManagedMiner;
            existingInstance = PersistentConfig<ServiceData>.Data.ActiveMinerStore.GetInstanceIdForMinerId(mMiner.ID);

            //if we have a previously assigned instance, use that
            if (existingInstance != 0)
            {
                mMiner.InstanceId = existingInstance;
            }

            Logger.LogInfo(miner + " ApiInstance: ");
        }
    }

    /// <summary>
    /// Generic engines are read by GenericMinerProcessor without the hostname check. Other engines
    /// need an API hostname, and without one the miner is marked disconnected. Query failures are
    /// logged and not rethrown, so the caller still publishes the status.
    /// </summary>
    private void QueryMinerApi(MinerBase miner, ref StatusUpdate status)
    {
        string hostname = Singleton<CoreContext>.Instance.GetHostnameForApi(miner);

        if (this.softwareDefinitionManager.IsGenericForApi(miner.EngineType))
        {
            var gh = new GenericMinerProcessor();
            gh.ReadGeneric(miner, ref status);
        }
        else
        {
            if (!string.IsNullOrEmpty(hostname))
            {
                try
                {
                    ApiProcessorFactory.GetController(miner).ProcessMiner(miner, status);
                    this.apiBatchRunner.ProcessGpu(miner, ref status);
                }
                catch (Exception ex)
                {
                    Logger.LogException(ex, true);
                }
            }
            else
            {
                miner.SetControlApiState(MinerApiState.Disconnected, "No Api hostname found");
                Logger.LogMessage(miner + " does not have a hostname");
            }
        }
    }

    /// <summary>
    /// Picks the controller by engine and hardware type rather than by miner, so a connection can
    /// be tested before the miner is fully set up.
    /// </summary>
    public bool TestMinerConnection(MinerBase miner, string hostname, string deviceEngine, AsicHardwareType hw)
    {
        return ApiProcessorFactory.GetController(deviceEngine, hw).TestMiner(miner, hostname);
    }

    /// <summary>
    /// Uses the same engine and hardware lookup to scan one address and port.
    /// </summary>
    public ControllerScanResult ScanMinerWithHardware(string ipV4Address, int port, string deviceEngine, AsicHardwareType hw)
    {
        return ApiProcessorFactory.GetController(deviceEngine, hw).ScanMiner(ipV4Address, port);
    }

    #region ICloudApiController Members

    public void ProcessCloudApiMonitoring(MinerBase controlMiner, string rawdata)
    {
    }

    #endregion ICloudApiController Members
}
