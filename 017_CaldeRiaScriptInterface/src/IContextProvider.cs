/*
 * Declares the read-only set of service areas a script receives, with one property per provider.
 * ContextProvider implements it with protected setters. Config is not part of this interface, so
 * code that holds only this type cannot reach the price settings.
 */
namespace CaldeRia.ScriptInterface
{
    public interface IContextProvider
    {
        IMinerProvider Miner { get; }

        IMinerStatProvider MinerStat { get; }

        ICoinStatProvider CoinStat { get; }

        INotificationProvider Notification { get; }

        IOnlineServiceProvider OnlineService { get; }

        IPoolProvider Pool { get; }

        ISystemProvider System { get; }

        IWebDownloadProvider WebDownload { get; }

        IDeviceProvider Device { get; }

        IScriptProvider Script { get; }

        IAsicDetails AsicDetails { get; }

        IOverviewInfoProvider OverviewInfoProvider { get; }

        IMiningHistoryProvider MiningHistory { get; }

        IIntegrationProvider Integration { get; }

        IExportProvider Export { get; }
    }
}
