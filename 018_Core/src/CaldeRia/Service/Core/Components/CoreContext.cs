using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using CaldeRia.Branding;
using CaldeRia.Infrastructure.Components.ApiSocket;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.NetworkScan;
using CaldeRia.Infrastructure.Contracts.Settings;
using CaldeRia.Infrastructure.Contracts.Status.System;
using CaldeRia.Infrastructure.Entities;
using CaldeRia.Infrastructure.Entities.Engines;
using CaldeRia.Infrastructure.Engines.Common;
using CaldeRia.Infrastructure.Engines.Common.Api;
using CaldeRia.Infrastructure.Engines.SoftwareDefs;
using CaldeRia.ResourceAccess;
using CaldeRia.Service.Core.Settings;
using CaldeRia.Service.Platform;
using GARVARO.Infrastructure;
using GARVARO.Infrastructure.Network;
using GARVARO.Infrastructure.Utils;

namespace CaldeRia.Service.Core.Components
{
    /// <summary>
    /// The service core: holds the platform, the settings the manager sent and the miners in
    /// them, starts the miner managers and answers the status queries of the service.
    /// </summary>
    public class CoreContext
    {
        /// <summary>
        /// Seconds after the start during which autostarts wait for the manager's settings.
        /// </summary>
        private const int RecentlyStartedSeconds = 120;

        private IShutdownToken shutdownToken;
        private PlatformBase platform;
        private SystemStatus lastSystemStatus;
        private DateTime startedUtc = DateTime.UtcNow;
        private MinerManager minerManager;
        private MinerStatusMonitor statusMonitor;
        private readonly MacAddressManager macAddressManager = new MacAddressManager();
        private ThreadManager networkScan;

        public CoreContext()
        {
            MinerController = new MinerController(this);
        }

        public static CoreContext Instance
        {
            get { return Singleton<CoreContext>.Instance; }
        }

        /// <summary>
        /// Set by the service before the core starts: true when running in a console.
        /// </summary>
        public static bool IsConsole { get; set; }

        /// <summary>
        /// Lowest status query interval for the miners, in seconds.
        /// </summary>
        public int MinQueryInterval { get; set; }

        public MinerController MinerController { get; private set; }

        /// <summary>
        /// Sends the events of the miners to the manager; set by the service's transport.
        /// </summary>
        public MinerServiceCallback MinerServiceCallback { get; } = new MinerServiceCallback();

        public ClockingController ClockingController { get; private set; }

        /// <summary>
        /// The settings the manager sent; empty until it has sent them.
        /// </summary>
        public MinerSettings MinerSettings
        {
            get { return Data.MinerSettings; }
        }

        /// <summary>
        /// The service's stored data; empty until it is loaded at the start.
        /// </summary>
        private static ServiceData Data
        {
            get { return PersistentConfig<ServiceData>.Data ?? (PersistentConfig<ServiceData>.Data = new ServiceData()); }
        }

        public bool HasReceivedSettingsFromClient { get; private set; }

        /// <summary>
        /// Raised when the core asks the service to stop.
        /// </summary>
        public event EventHandler RequestShutdown;

        public static string GetBrandedServiceName()
        {
            return BrandingManager.ShortServiceName;
        }

        /// <summary>
        /// The folder of the service's own data and logs.
        /// </summary>
        public static string GetLocalDataPath()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), GetBrandedServiceName());
        }

        /// <summary>
        /// The folder miner software is downloaded to and installed in.
        /// </summary>
        public static string GetRootDataFolder()
        {
            return Path.Combine(GetLocalDataPath(), "miners");
        }

        public PlatformBase GetPlatform()
        {
            return platform;
        }

        /// <summary>
        /// The platform extracts the downloaded miner software.
        /// </summary>
        public PlatformBase GetArchiveManager()
        {
            return platform;
        }

        /// <summary>
        /// The platform knows where a miner writes its console and what it printed.
        /// </summary>
        public PlatformBase GetManagedServiceAddon()
        {
            return platform;
        }

        public PlatformBase GetEngineManager()
        {
            return platform;
        }

        public IShutdownToken GetShutdownManager()
        {
            return shutdownToken;
        }

        internal MinerManager GetMinerManager()
        {
            return minerManager;
        }

        internal MinerStatusMonitor GetStatusMonitor()
        {
            return statusMonitor;
        }

        internal MacAddressManager GetMacAddressManager()
        {
            return macAddressManager;
        }

        public IServiceSoftwareDefinitionManager GetSoftwareDefinitionManager()
        {
            return ObjectContainer.Get<IServiceSoftwareDefinitionManager>();
        }

        public ISystemManager SystemManager
        {
            get { return platform?.SystemManager; }
        }

        /// <summary>
        /// Prepares the core and starts its managers: the miner manager with its watchdog, the
        /// status monitor and the clocking controller.
        /// </summary>
        public void PrepareServiceMode(IShutdownToken shutdownToken, PlatformBase platform)
        {
            Logger.LogMessage("Core starting on " + platform.PlatformName);
            this.shutdownToken = shutdownToken;
            this.platform = platform;
            startedUtc = DateTime.UtcNow;

            PersistentConfig<ServiceData>.FullFilename = Path.Combine(GetLocalDataPath(), "ServiceData.xml");
            PersistentConfig<ServiceData>.InitConfig();
            Singleton<SoftwareModelLoader>.Instance.Init(GetLocalDataPath());

            ObjectContainer.AddSingleton<IServiceSoftwareDefinitionManager>(new ServiceSoftwareDefinitionManager(), false);
            ObjectContainer.AddSingleton<IEngineContext>(new EngineContextAdapter(), false);
            ObjectContainer.AddSingleton<ISoftwareDefinitionProvider>(new SoftwareDefinitionProvider(), false);
            ObjectContainer.AddSingleton<IShutdownConnectionTokenProvider>(new ShutdownConnectionTokenProvider(shutdownToken), false);
            ObjectContainer.AddSingleton<IApiSocketSettingsProvider>(new ApiSocketSettingsProvider(), false);
            ObjectContainer.AddSingleton<IRemoteAgentIntegration>(new RemoteAgentIntegration(), false);

            ClockingController = new ClockingController(platform.ClockingManager);
            if (minerManager != null)
            {
                return;
            }
            minerManager = new MinerManager();
            statusMonitor = new MinerStatusMonitor();
            MinerController.Start(minerManager, shutdownToken);
            minerManager.Start2(shutdownToken);
            statusMonitor.Start3();
            Logger.LogMessage("Core started: miner manager, status monitor and clocking controller");
        }

        /// <summary>
        /// True in the first minutes after the start.
        /// </summary>
        public bool RecentlyStarted()
        {
            return DateTime.UtcNow - startedUtc < TimeSpan.FromSeconds(RecentlyStartedSeconds);
        }

        /// <summary>
        /// True when settings stored at an earlier run hold miners.
        /// </summary>
        public bool IsSettingsAlreadyAvailable()
        {
            return MinerSettings.ManagedMinerList.Count > 0 || MinerSettings.ExternalMinerList.Count > 0;
        }

        /// <summary>
        /// The service always runs without a desktop session of its own.
        /// </summary>
        public bool IsInteractiveMode()
        {
            return IsConsole;
        }

        /// <summary>
        /// The API address of a miner: the agent runs its managed miners on this machine.
        /// </summary>
        public string GetHostnameForApi(MinerBase miner)
        {
            var managedMiner = miner as ManagedMiner;
            if (managedMiner != null)
            {
                return "127.0.0.1:" + managedMiner.GetPortForInstance();
            }
            return miner.GetHostnameForApi();
        }

        /// <summary>
        /// Takes the settings a manager sent and keeps them for the next start.
        /// </summary>
        public void UpdateSettings(MinerSettings settings)
        {
            Data.MinerSettings = settings ?? new MinerSettings();
            HasReceivedSettingsFromClient = true;
            Logger.LogMessage("Settings received: " + MinerSettings.ManagedMinerList.Count + " managed miners, " + MinerSettings.ExternalMinerList.Count + " external miners");
            PersistentConfig<ServiceData>.SaveConfig(false);
            platform?.OnSettingsUpdated();
        }

        public void TriggerRequestShutdown()
        {
            RequestShutdown?.Invoke(this, EventArgs.Empty);
        }

        public void TriggerSystemMessage(CaldeRia.Infrastructure.Contracts.System.SystemMessageLevel level, string message, int minerId, string engineType, string algorithm, int poolId)
        {
            Logger.LogMessage("System message " + level + " for miner " + minerId + ": " + message);
            MinerServiceCallback.SystemMessage(level, message, minerId, engineType, algorithm, poolId);
        }

        /// <summary>
        /// Upgrades the service through the platform.
        /// </summary>
        public void Upgrade(bool force)
        {
            Logger.LogMessage("Upgrade requested" + (force ? " (forced)" : string.Empty));
            platform?.UpgradeRemote(null, null);
        }

        /// <summary>
        /// Status of this machine (CPU, GPUs), with the power factors of the settings.
        /// </summary>
        public SystemStatus GetSystemStatus(ManagedMiner miner)
        {
            var global = MinerSettings.GlobalMinerSettings;
            lastSystemStatus = SystemManager.GetStatus(1 + global.AmdPowerUsageIncrease / 100.0, 1 + global.NVidiaPowerUsageIncrease / 100.0, true);
            return lastSystemStatus;
        }

        public SystemStatus GetLastSystemStatus()
        {
            return lastSystemStatus;
        }

        /// <summary>
        /// Looks for miners answering their API at every address and port of the range, and sends
        /// the manager those it found once the scan has ended.
        /// </summary>
        public void StartNetworkScan(NetworkScanStart scan)
        {
            var settings = scan.ScanSettings ?? new ScanSettings();
            var result = new NetworkScanResult { RequestId = scan.RequestId, Result = new List<ScannedNetworkMiner>(), Disconnected = new List<string>() };
            var threads = networkScan = new ThreadManager(40, percent => result.PercentCompleted = percent);
            foreach (string address in NetHelper.GetIpAddressList(scan.StartAddress, scan.EndAddress, scan.StartPort, scan.EndPort))
            {
                threads.AddAction(() =>
                {
                    string[] hostAndPort = address.Split(':');
                    if (settings.PingFirst && !NetHelper.PingHost(hostAndPort[0], settings.TimeoutSeconds * 1000))
                    {
                        return;
                    }
                    if (statusMonitor.ScanMinerWithHardware(hostAndPort[0], Convert.ToInt32(hostAndPort[1]), settings.EngineType, settings.AsicHardware) != null)
                    {
                        var found = ReadFoundMiner(address, settings);
                        lock (result)
                        {
                            result.Result.Add(found);
                        }
                    }
                });
            }
            Logger.LogMessage("Network scan " + scan.RequestId + ": " + threads.Count() + " addresses");
            new Thread(() =>
            {
                threads.RunAndWait();
                result.PercentCompleted = 100;
                MinerServiceCallback.ReportNetworkScanResult(result);
            }) { Name = "NetworkScan", IsBackground = true }.Start();
        }

        /// <summary>
        /// A miner a scan found, with what its API's status gives (device counts, description, the
        /// worker of its first pool) and its MAC address from this machine's ARP cache.
        /// </summary>
        private static ScannedNetworkMiner ReadFoundMiner(string address, ScanSettings settings)
        {
            var miner = new ExternalMiner { Hostname = address, EngineType = settings.EngineType };
            var status = new CaldeRia.Infrastructure.Contracts.Status.StatusUpdate(0);
            ApiProcessorFactory.GetController(settings.EngineType, settings.AsicHardware).ProcessMiner(miner, status);
            Singleton<ArpCacheManager>.Instance.PossibleRun();
            return new ScannedNetworkMiner
            {
                Address = address,
                ConfigStatus = status.ConfigStatus ?? new CaldeRia.Infrastructure.Contracts.Status.ConfigStatus(),
                WorkerName = status.PoolStatusList?.OrderBy(p => p.Priority).FirstOrDefault()?.User,
                MacAddress = Singleton<ArpCacheManager>.Instance.GetMacForIp(NetHelper.RemovePortPart(address))
            };
        }

        public void StopNetworkScan()
        {
            networkScan?.Cancel();
        }

        public void Shutdown()
        {
            Logger.LogMessage("Core shutdown");
            minerManager?.StopAll();
            PersistentConfig<ServiceData>.SaveConfig(false);
            platform?.OnShutdown();
        }
    }
}
