using System.Collections.Generic;
using System.Linq;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.Pool;
using CaldeRia.Infrastructure.Intelligence;
using CaldeRia.Infrastructure.Mining.Currency;
using CaldeRia.Infrastructure.Mining.Pools;
using GARVARO.Infrastructure.Utils;

namespace CaldeRia.Infrastructure.Mining.OnlineServices
{
    /// <summary>
    /// The online services given to it, found by their type; a pool belongs to the service its
    /// OnlineServiceType names when that service is one of them.
    /// </summary>
    public class OnlineServiceSource : IOnlineServiceSource
    {
        private readonly List<IOnlineServiceAdapter> services;

        public OnlineServiceSource(List<IOnlineServiceAdapter> services)
        {
            this.services = services;
        }

        public OnlineServiceType GetProvider(SinglePool pool)
        {
            return pool != null && this.GetAdapter(pool.OnlineServiceType) != null ? pool.OnlineServiceType : OnlineServiceType.NONE;
        }

        public double GetRevenuePerDay(MinerBase miner, string algorithm, double hashRate)
        {
            return this.GetAdapter(this.GetProvider(miner.PrimaryAssumePool))?.GetMyRevenuePerDay(miner, algorithm, hashRate) ?? CoinCalculator.NoValue;
        }

        public double GetSecondaryRevenuePerDay(MinerBase miner, string algorithm, double hashRate)
        {
            return this.GetAdapter(this.GetProvider(miner.SecondaryAssumePool))?.GetMyRevenuePerDay(miner, algorithm, hashRate) ?? CoinCalculator.NoValue;
        }

        public void OpenWebSite(OnlineServiceType serviceType)
        {
            string webSite = this.GetAdapter(serviceType)?.GetWebSite();
            if (!string.IsNullOrEmpty(webSite))
            {
                LaunchHelper.SafeStart(webSite);
            }
        }

        public IOnlineServiceAdapter GetAdapter(OnlineServiceType serviceType)
        {
            return serviceType == OnlineServiceType.NONE ? null : this.services.Find(s => s.GetProviderType() == serviceType);
        }

        public List<OnlineServiceType> GetConfigurableServices()
        {
            return this.services.Where(s => s.IsConfigurable()).Select(s => s.GetProviderType()).ToList();
        }

        public List<IOnlineServiceAdapter> GetServiceList()
        {
            return this.services;
        }

        public PredefinedPoolProvider GetPredefinedPoolProvider(OnlineServiceType serviceType, List<PredefinedPoolProvider> poolProviderList)
        {
            return poolProviderList?.Find(p => p.ServiceType == serviceType);
        }
    }
}
