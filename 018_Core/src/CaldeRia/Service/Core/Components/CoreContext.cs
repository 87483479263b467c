using System;
using System.IO;
using CaldeRia.Branding;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.Settings;
using CaldeRia.Infrastructure.Contracts.Status.System;
using CaldeRia.ResourceAccess;
using CaldeRia.Service.Platform;
using GARVARO.Infrastructure;

namespace CaldeRia.Service.Core.Components
{
    /// <summary>
    /// The service core: holds the platform, the settings the manager sent and the miners in
    /// them, and answers the status queries of the service.
    /// </summary>
    public class CoreContext
    {
        private IShutdownToken shutdownToken;
        private PlatformBase platform;
        private SystemStatus lastSystemStatus;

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
        /// The settings the manager sent; empty until it has sent them.
        /// </summary>
        public MinerSettings MinerSettings { get; private set; } = new MinerSettings();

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

        public PlatformBase GetPlatform()
        {
            return platform;
        }

        public ISystemManager SystemManager
        {
            get { return platform?.SystemManager; }
        }

        public void PrepareServiceMode(IShutdownToken shutdownToken, PlatformBase platform)
        {
            Logger.LogMessage("Core starting on " + platform.PlatformName);
            this.shutdownToken = shutdownToken;
            this.platform = platform;
        }

        /// <summary>
        /// Takes the settings a manager sent.
        /// </summary>
        public void UpdateSettings(MinerSettings settings)
        {
            MinerSettings = settings ?? new MinerSettings();
            HasReceivedSettingsFromClient = true;
            Logger.LogMessage("Settings received: " + MinerSettings.ManagedMinerList.Count + " managed miners, " + MinerSettings.ExternalMinerList.Count + " external miners");
            platform?.OnSettingsUpdated();
        }

        public void TriggerRequestShutdown()
        {
            RequestShutdown?.Invoke(this, EventArgs.Empty);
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

        public void Shutdown()
        {
            Logger.LogMessage("Core shutdown");
            platform?.OnShutdown();
        }
    }
}
