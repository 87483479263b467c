namespace CaldeRia.Components.OnlineServices
{
    using System;
    using System.Linq;
    using CaldeRia.Components.ProfitSwitching.Pools;
    using CaldeRia.Infrastructure.Contracts.Miner;
    using CaldeRia.Infrastructure.Contracts.Pool;
    using CaldeRia.Infrastructure.Intelligence;
    using CaldeRia.Infrastructure.Intelligence.MultiPools;
    using GARVARO.Infrastructure;
    using GARVARO.Infrastructure.Utils;

    /// <summary>
    /// Maps a configured pool address to the online profitability service that serves it, and
    /// estimates a miner's daily earnings from that service's data.
    /// </summary>
    internal sealed class MultiPoolService
    {
        public OnlineServiceType GetServiceTypeForPool(SinglePool item)
        {
            var result = OnlineServiceType.Unknown;
            if (item != null)
            {
                result = this.GetServiceTypeForUrl(item.Url);
            }

            return result;
        }

        /// <summary>
        /// Matching uses only the domain part, by suffix, so subdomains and regional hosts map to
        /// the same service. The first matching branch wins, so the order of checks decides the
        /// result when suffixes overlap. A null or empty address yields Unknown.
        /// </summary>
        public OnlineServiceType GetServiceTypeForUrl(string url)
        {
            var result = OnlineServiceType.Unknown;
            if (string.IsNullOrEmpty(url) == false)
            {
                // The port is split off first so a trailing port does not stop the suffix from
                // matching.
                var domain = NetHelper.RemovePortPart(url);
                var port = NetHelper.GetPortPart(url);

                // NiceHash is checked first, against user-configurable domain words, so a
                // configured word takes priority over every fixed suffix below.
                if (IsNiceHash(domain) == true)
                {
                    result = OnlineServiceType.NiceHash;
                }
                else if (domain.EndsWith("zpool.ca", StringComparison.OrdinalIgnoreCase) == true
                    && ((port >= 17000 && port < 17100) || (port >= 12000 && port < 12100)))
                {
                    result = OnlineServiceType.VoidToken;
                }
                else if (domain.EndsWith("zpool.ca", StringComparison.OrdinalIgnoreCase) == true)
                {
                    result = OnlineServiceType.ZPool;
                }
                else if (domain.EndsWith("miningpoolhub.com", StringComparison.OrdinalIgnoreCase) == true)
                {
                    result = OnlineServiceType.MiningPoolHub;
                }
                else if (domain.EndsWith("miningpoolhub.co.uk", StringComparison.OrdinalIgnoreCase) == true)
                {
                    result = OnlineServiceType.MiningPoolHubUk;
                }
                else if (domain.EndsWith("blockmasters.co", StringComparison.OrdinalIgnoreCase) == true)
                {
                    result = OnlineServiceType.Yiimp;
                }
                else if (domain.EndsWith("hashrefinery.com", StringComparison.OrdinalIgnoreCase) == true)
                {
                    result = OnlineServiceType.HashRefinery;
                }
                else if (domain.EndsWith("ahashpool.com", StringComparison.OrdinalIgnoreCase) == true)
                {
                    result = OnlineServiceType.AHashPool;
                }
                else if (domain.EndsWith("mining-dutch.nl", StringComparison.OrdinalIgnoreCase) == true)
                {
                    result = OnlineServiceType.MiningDutch;
                }
                else if (domain.EndsWith("prohashing.com", StringComparison.OrdinalIgnoreCase) == true)
                {
                    result = OnlineServiceType.ProHashing;
                }
                else if (domain.EndsWith("nanopool.org", StringComparison.OrdinalIgnoreCase) == true)
                {
                    result = OnlineServiceType.NanoPool;
                }
                else if (domain.EndsWith("uiminepool.org", StringComparison.OrdinalIgnoreCase) == true)
                {
                    result = OnlineServiceType.UiMinePool;
                }
                else if (domain.EndsWith("coin-blog.org", StringComparison.OrdinalIgnoreCase) == true)
                {
                    result = OnlineServiceType.CoinBlog;
                }
                else if (domain.EndsWith("dubbelbit.net", StringComparison.OrdinalIgnoreCase) == true)
                {
                    result = OnlineServiceType.Dubbelbit;
                }
                else if (domain.EndsWith("zergpool.com", StringComparison.OrdinalIgnoreCase) == true)
                {
                    result = OnlineServiceType.ZergPool;
                }
                else
                {
                    // Only enabled WhatToMineAndGpu entries are tried. This match uses the full
                    // address rather than the domain, so each entry's effective URL base must
                    // match the end of the address, port included.
                    var availableProviders = AppContext.Current.Pools.GetPoolServices(true).Where(pp => pp.ProviderType == OnlineServiceType.WhatToMineAndGpu);
                    foreach (var provider in availableProviders)
                    {
                        if (url.EndsWith(provider.GetEffectiveUrlBase(), StringComparison.OrdinalIgnoreCase) == true)
                        {
                            result = OnlineServiceType.WhatToMineAndGpu;
                            break;
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// The setting is a list of words separated by commas or spaces, with empty entries
        /// dropped. Any word the domain ends with counts as a match. An empty setting never
        /// matches.
        /// </summary>
        private bool IsNiceHash(string domain)
        {
            var result = false;

            var words = PersistentConfig<CaldeRia.Entities.Settings.ConfigData>.Data.OnlineServiceSettings.NiceHashDomainMatching.Split(new[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (var word in words)
            {
                if (domain.EndsWith(word, StringComparison.OrdinalIgnoreCase) == true)
                {
                    result = true;
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Returns the estimate in BTC or in the user's currency. It returns -1 when the service is
        /// recognised but no online service is registered for it. It returns 0 when there is no
        /// primary pool, the pool maps to no service, or an exception is logged.
        /// </summary>
        public double GetEstimatedEarnings(MinerBase miner, string algorithm, double KHsEstimate)
        {
            if (miner.PrimaryAssumePool != null)
            {
                try
                {
                    var type = this.GetServiceTypeForPool(miner.PrimaryAssumePool);
                    if (type != OnlineServiceType.Unknown)
                    {
                        var multiPool = AppContext.Current.OnlineServices.GetOnlineServiceById(type);
                        if (multiPool != null)
                        {
                            double result;
                            if (type == OnlineServiceType.WhatToMineAndGpu)
                            {
                                var whatToMine = multiPool as WhatToMineAndGpuProvider;
                                // WhatToMineAndGpu estimates depend on the pool address, because
                                // several such entries can exist. The other services are looked up
                                // by miner and algorithm.
                                result = whatToMine.GetBtcPerMhsPerDay(miner.PrimaryAssumePool.Url, KHsEstimate);
                            }
                            else
                            {
                                result = AppContext.Current.OnlineServices.GetOnlineServiceById(type).GetBtcPerMhsPerDay(miner, algorithm, KHsEstimate);
                            }

                            // For any currency other than BTC, the BTC figure is multiplied by the
                            // stored BTC-USD rate. For example, 0.0002 BTC at a rate of 40000
                            // gives 8.
                            if (PersistentConfig<CaldeRia.Entities.Settings.ConfigData>.Data.CoinSettings.CurrencyType != CaldeRia.Entities.Settings.CurrencyType.BTC)
                            {
                                result *= PersistentConfig<CaldeRia.Entities.Settings.ConfigData>.Data.CoinSettings.LastBtcUsdValue;
                            }

                            return result;
                        }

                        return -1;
                    }
                }
                catch (Exception ex)
                {
                    // Failures are logged and turned into a 0 estimate, so the caller never sees
                    // an exception.
                    Logger.LogException(ex, true);
                }
            }

            return 0;
        }
    }
}
