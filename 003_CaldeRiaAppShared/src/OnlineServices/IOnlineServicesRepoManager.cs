/*
 * Declares the repository of online services and predefined pools: raw data and a template URL per
 * service type, algorithm info, Yiimp algorithm name mapping, Yiimp pool detection, and pool
 * import from an API URL.
 */
using CaldeRia.App.Shared.CollectionManagers;
using CaldeRia.Infrastructure.Contracts.Settings;
using CaldeRia.Infrastructure.Intelligence;
using CaldeRia.Infrastructure.Mining.Pools;
using System.Collections.Generic;

namespace CaldeRia.App.Shared.OnlineServices
{
    public interface IOnlineServicesRepoManager
    {
        void DetectNewYiimpPools();
        /// <summary>
        /// The predefined pool collection manager comes in as an argument, so the caller decides
        /// which collection gets filled.
        /// </summary>
        void EnsurePredefiened(PredefinedPoolServiceCollectionManager ppsCM);
        string GetData(OnlineServiceType serviceType);
        List<AlgorithmInfo> GetList();
        string GetTemplateUrl(OnlineServiceType serviceType);
        List<PoolService> GetPredefinedList();
        string GetYiimpAlgorithmMapping(string apiName);
        List<PoolService> ImportFromApiUrl(string displayName, string urlPattern, string apiUrl, 
            string urlBaseWithoutPort, string wallet);
    }
}
