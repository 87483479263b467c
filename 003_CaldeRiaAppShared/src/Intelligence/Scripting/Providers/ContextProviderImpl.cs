/*
 * Sets up one instance of each script provider on the ContextProvider base properties. Every new
 * context gets its own providers, so per-instance state, such as the MiningHistoryProvider cache,
 * is not shared between contexts.
 */
using CaldeRia.App.Shared.Intelligence.Scripting.Features;
using CaldeRia.ScriptInterface;

namespace CaldeRia.App.Shared.Intelligence.Scripting.Providers
{
    public class ContextProviderImpl : ContextProvider
    {
        public ContextProviderImpl()
        {
            Pool = new PoolProvider();
            Miner = new MinerProvider();
            Device = new DeviceProvider();
            MinerStat = new MinerStatProvider();
            CoinStat = new CoinStatProviderImpl();
            System = new SystemProvider();
            WebDownload = new WebDownloadProvider();
            Notification = new NotificationProvider();
            OnlineService = new OnlineServiceProvider();
            Script = new ScriptProvider();

            AsicDetails = new AsicDetailsProvider();
            OverviewInfoProvider = new OverviewInfoProvider();
            MiningHistory = new MiningHistoryProvider();
            Integration = new IntegrationProvider();
            Export = new ExportProvider();
            
            Config = new ConfigProvider();
        }

        /// <summary>
        /// Gives typed access to MinerStat. It returns null if MinerStat has been replaced with
        /// another implementation.
        /// </summary>
        public MinerStatProvider MinerStatFull
        {
            get
            {
                return MinerStat as MinerStatProvider;
            }
        }
    }
}
