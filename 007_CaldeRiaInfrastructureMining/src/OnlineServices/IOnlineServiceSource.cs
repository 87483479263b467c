/*
 * Aggregates online service adapters. It works out which service a pool belongs to and gives
 * primary and secondary per-day revenue for a miner. It also opens a service's web site, hands out
 * adapters by type, and lists all or only the configurable services.
 */
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.Pool;
using CaldeRia.Infrastructure.Intelligence;
using CaldeRia.Infrastructure.Mining.Pools;
using System.Collections.Generic;


namespace CaldeRia.Infrastructure.Mining.OnlineServices {
    public interface IOnlineServiceSource {
        /// <summary>
        /// Maps a single pool to its online service type, which is the key for GetAdapter and
        /// OpenWebSite.
        /// </summary>
        OnlineServiceType GetProvider(SinglePool pool);

        double GetRevenuePerDay(MinerBase miner, string algorithm, double hashRate);

        double GetSecondaryRevenuePerDay(MinerBase miner, string algorithm, double hashRate);

        void OpenWebSite(OnlineServiceType serviceType);

        IOnlineServiceAdapter GetAdapter(OnlineServiceType serviceType);

        List<OnlineServiceType> GetConfigurableServices();

        List<IOnlineServiceAdapter> GetServiceList();

        /// <summary>
        /// Picks the predefined pool provider for a service from the list the caller supplies, so
        /// the candidates come from the caller rather than from this source.
        /// </summary>
        PredefinedPoolProvider GetPredefinedPoolProvider(OnlineServiceType serviceType, List<PredefinedPoolProvider> poolProviderList);
    }
}
