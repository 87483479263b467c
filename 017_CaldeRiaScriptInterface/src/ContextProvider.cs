/*
 * Holds one reference to each service area a script can use, such as pools, miners, devices,
 * statistics, system calls, web downloads and notifications, and exposes them through
 * IContextProvider. The setters are protected, so only this class or a derived one can fill them,
 * and a plain instance leaves every property null. Config is exposed here but not on the
 * interface, so it is reachable only through this class type.
 */
using System.Reflection;

namespace CaldeRia.ScriptInterface
{
    [Obfuscation(Feature = "renaming", Exclude = true, ApplyToMembers = true)]
    public class ContextProvider : IContextProvider
    {
        /// <summary>
        /// Public constant -1; nothing in this class reads it.
        /// </summary>
        public const int NoValue = -1;

        public IPoolProvider Pool { get; protected set; }

        public IMinerProvider Miner { get; protected set; }

        public IDeviceProvider Device { get; protected set; }

        public IMinerStatProvider MinerStat { get; protected set; }

        public ICoinStatProvider CoinStat { get; protected set; }

        public ISystemProvider System { get; protected set; }

        public IWebDownloadProvider WebDownload { get; protected set; }

        public INotificationProvider Notification { get; protected set; }

        public IOnlineServiceProvider OnlineService { get; protected set; }

        public IScriptProvider Script { get; protected set; }

        public IAsicDetails AsicDetails { get; protected set; }

        public IOverviewInfoProvider OverviewInfoProvider { get; protected set; }

        public IMiningHistoryProvider MiningHistory { get; protected set; }

        public IIntegrationProvider Integration { get; protected set; }

        public IExportProvider Export { get; protected set; }

        public IConfigProvider Config { get; protected set; }
    }
}
