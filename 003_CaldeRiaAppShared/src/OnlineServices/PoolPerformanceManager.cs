/*
 * Downloads per-algorithm pool performance figures from a cloud stats endpoint, throttles the
 * downloads and caches the results per online service type for later lookups. PossibleRun picks
 * testnet or normal mode and lets a run through only if that mode's own TimedBlocker allows it.
 * Run parses the JSON feed, and Apply translates each algorithm name through the online service
 * manager's API map before replacing the cached list for that service. GetPerformance reads the
 * cache and copies only the fields the current settings enable. GetEffectiveVolatility then picks
 * the 24 or 72 hour value.
 */
using CaldeRia.App.Shared.Settings;
using CaldeRia.Infrastructure.Cloud.PoolPerformanceModels;
using CaldeRia.Infrastructure.Intelligence;
using Newtonsoft.Json;
using GARVARO.Infrastructure;
using GARVARO.Infrastructure.Utils;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;


namespace CaldeRia.App.Shared.OnlineServices
{
    public class PoolPerformanceManager : IPoolPerformanceManager
    {
        /// <summary>
        /// Each mode has its own blocker, so runs in one mode do not use up the other mode's
        /// allowance.
        /// </summary>
        private TimedBlocker normalBlocker = new TimedBlocker(5, 0, 0);
        private TimedBlocker testnetBlocker = new TimedBlocker(0, 5, 0);

        /// <summary>
        /// Apply builds a new list and swaps it in whole, and nothing here edits a cached list
        /// afterwards, so a reader holding an older list still sees a consistent set.
        /// </summary>
        private ConcurrentDictionary<OnlineServiceType, List<AlgorithmPerformance>> poolPerformanceDict = new ConcurrentDictionary<OnlineServiceType, List<AlgorithmPerformance>>();

        ConfigData data = ObjectContainer.Get<ConfigData>();

        public PoolPerformanceManager()
        {
            
        }

        public void PossibleRun()
        {
            // Testnet mode runs even when UsePoolPerformance is off, while normal mode needs it
            // on. Because && short-circuits, TryPass is called only on the blocker whose mode
            // applies.
            var useTestnet = useTestnetServer();
            if (useTestnet && testnetBlocker.TryPass())
            {
                Run(true);
            }
            else if (!useTestnet && data.OnlineServiceSettings.UsePoolPerformance && normalBlocker.TryPass())
            {
                Run(false);
            }
        }

        private void Run(bool testNet)
        {
            try
            {
                var url = CaldeRia.Infrastructure.Entities.CommonConstants.Cloud.PoolStatsUrl;
                var email = data.RegistrationSettings?.GetUrlSafeEmail();
                // The user-specific URL is used only in testnet mode and only when a URL-safe
                // email exists; otherwise the common stats URL is used.
                if (testNet && !string.IsNullOrEmpty(email))
                {
                    url = string.Format(CaldeRia.Infrastructure.Entities.CommonConstants.Cloud.PoolStatsUrlWithUser, email);
                }

                // An empty or failed download changes nothing, so the previously cached lists stay
                // in use.
                var input = WebHelper.SafeDownloadString(url, true, null, null);
                if (!string.IsNullOrEmpty(input))
                {
                    var list = JsonConvert.DeserializeObject<List<PoolPerformance>>(input);
                    if (list != null)
                    {
                        foreach (var l in list)
                        {
                            // Entries whose service type text does not parse to the enum are
                            // skipped rather than failing the whole run.
                            if (Enum.TryParse(l.OnlineServiceType, out OnlineServiceType os))
                            {
                                Apply(os, l.AlgorithmList);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and not rethrown; service types already applied before the
                // failure keep their new lists.
                Logger.LogException(ex, false, StringLookup.cfb(-1010770335), false, true);
            }
        }

        /// <summary>
        /// Testnet mode needs all three: a cloud state other than the default, a registered email,
        /// and UseVolatility turned on.
        /// </summary>
        private bool useTestnetServer()
        {
            if (data.InterfaceSettings.CloudState != default(Settings.Cloud.CloudState))
            {
                if (!string.IsNullOrEmpty(data.RegistrationSettings?.Email))
                {
                    return data.OnlineServiceSettings.UseVolatility;
                }
            }
            return false;
        }

        private void Apply(OnlineServiceType os, List<AlgorithmPerformance> list)
        {
            var onlineServiceManager = ObjectContainer.Get<IOnlineServiceManager>();
            // The map is keyed by the algorithm names used in the feed, and its values become the
            // names that GetPerformance compares against.
            var apiLookup = onlineServiceManager.GetEffectiveAlgorithmApiMap(os, false);
            var stringsPerformanceList = new List<AlgorithmPerformance>();
            foreach (var s in list)
            {
                // Entries with an empty algorithm or one missing from the map are dropped. An
                // all-unknown feed therefore caches an empty list.
                if (!string.IsNullOrEmpty(s.Algorithm) && apiLookup.ContainsKey(s.Algorithm))
                {
                    var obj = new AlgorithmPerformance();
                    obj.Algorithm = apiLookup[s.Algorithm];
                    obj.Factor = s.Factor;
                    obj.Volatility24 = s.Volatility24;
                    obj.Volatility72 = s.Volatility72;
                    stringsPerformanceList.Add(obj);
                }
            }
            poolPerformanceDict.AddOrUpdate(os, stringsPerformanceList, (_, __) => stringsPerformanceList);
        }


        public AlgorithmPerformance GetPerformance(OnlineServiceType serviceType, string algorithm)
        {
            var _algorithm = algorithm;
            // Unless a match is found below, the caller gets a new object with default field
            // values and never null.
            var result = new AlgorithmPerformance();
            if ((data.OnlineServiceSettings.UsePoolPerformance || data.OnlineServiceSettings.UseVolatility) &&
                poolPerformanceDict.TryGetValue(serviceType, out var list))
            {
                // Find returns the first entry whose algorithm equals the requested name, using
                // ordinal string equality.
                var apo = list.Find(d => d.Algorithm == _algorithm);
                if (apo != null)
                {
                    if (data.OnlineServiceSettings.UsePoolPerformance)
                    {
                        result.Factor = apo.Factor;
                    }
                    if (data.OnlineServiceSettings.UseVolatility)
                    {
                        result.Volatility24 = apo.Volatility24;
                        result.Volatility72 = apo.Volatility72;
                    }
                }
            }
            return result;
        }


        public decimal GetEffectiveVolatility(AlgorithmPerformance performance)
        {
            // Every interval other than 72, such as 24 or 0, yields the 24 hour value.
            if (data.OnlineServiceSettings.VolatilityInterval != 72)
                return performance.Volatility24;
            return performance.Volatility72;
        }
    }
}
