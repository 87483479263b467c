/*
 * Keeps the online coin statistics current. A background thread started by Run polls once a second
 * and runs a full update when a refresh is forced, an initial refresh is pending, or the
 * TimedBlocker interval has passed. A full update refreshes BTC and other exchange rates, merges
 * stats from the configured providers in priority order into the coin store, then evaluates
 * per-coin dynamic sources, and finally raises Updated. Settings changes, system overview updates
 * and UpdateAsync only set flags that the loop reads, so callers never wait for the fetch.
 * SourceChanged is raised after the first successful update that follows a change of provider list
 * or exchange provider.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using CaldeRia.App.Shared.Application;
using CaldeRia.App.Shared.Coins.Calculators;
using CaldeRia.App.Shared.Coins.DynamicSource;
using CaldeRia.App.Shared.ClientServer.Interfaces;
using CaldeRia.App.Shared.Settings;
using CaldeRia.Infrastructure.Components.Currency;
using CaldeRia.Infrastructure.Mining;
using CaldeRia.Infrastructure.Mining.Currency;
using CaldeRia.Infrastructure.Mining.SystemOverview;
using GARVARO.Infrastructure;
using GARVARO.Infrastructure.Utils;
using System.Linq;

namespace CaldeRia.App.Shared.Coins.CoinStatServices
{
    public class CoinServicesManager : ICoinServicesManager, ICoinServicesCS
    {
        /// <summary>
        /// Starts true so the loop's first pass updates at once instead of waiting for the timer.
        /// </summary>
        private bool _forceRefresh = true;
        private bool _initialForceRefresh;
        /// <summary>
        /// Set when the provider selection changes and cleared after the next successful update,
        /// which raises SourceChanged.
        /// </summary>
        private bool _sourceChanged = false;
        private TimedBlocker _timedBlocker;
        private DateTime _lastUpdate = DateTime.MinValue;
        private List<CoinStatProvider> _configProviders;
        private BtcExchangeProvider _configExchangeProvider;
        private Dictionary<CoinStatProvider, string> _providerNames = new Dictionary<CoinStatProvider, string>()
        {
            {CoinStatProvider.CoinStatsApi, "CoinStats.app (deprecated)"},
            {CoinStatProvider.WhatToMineApi, "WhatToMine"},
            {CoinStatProvider.MinePoolStats, "MinePoolStats*"},
            {CoinStatProvider.NicehashApi, "NiceHash"},
            {CoinStatProvider.CoinToMine, "CoinToMine"},
            {CoinStatProvider.CoinWarz, "CoinWarz"}
        };

        /// <summary>
        /// Provider values outside this list are removed from the configured list at construction,
        /// so MinePoolStats, although it has a display name, never stays selected.
        /// </summary>
        private List<CoinStatProvider> _everAvailableProviders = new List<CoinStatProvider>()
        {
            CoinStatProvider.CoinStatsApi,
            CoinStatProvider.NicehashApi,
            CoinStatProvider.WhatToMineApi,
            CoinStatProvider.CoinToMine,
            CoinStatProvider.CoinWarz
        };

        private DynamicSourceManager _dynamicSourceManager;

        public event EventHandler Updated;

        public event EventHandler SourceChanged;

        private BtcExchangeRateUpdater _btcExchangeRateUpdater;
        private ExchangeRateUpdater _exchangeRateUpdater;
        private ConfigData _configData;

        public CoinServicesManager(bool isClient = false)
        {
            _dynamicSourceManager = new DynamicSourceManager();
            _btcExchangeRateUpdater = new BtcExchangeRateUpdater();
            _exchangeRateUpdater = new ExchangeRateUpdater();

            _configData = ObjectContainer.Get<ConfigData>();
            // The filter works on the shared ConfigData list in place, so the pruned selection is
            // what every other reader of the settings sees.
            _configData.CoinSettings.CoinStatProviderList.RemoveAll(d => !_everAvailableProviders.Contains(d));

            // A provider list left empty gets CoinStatsApi as the default after filtering, so the
            // list keeps at least that entry.
            if (_configData.CoinSettings.CoinStatProviderList.Count == 0)
            {
                _configData.CoinSettings.CoinStatProviderList.Add(CoinStatProvider.CoinStatsApi);
            }

            _timedBlocker = new TimedBlocker(15);
            // GetInterval needs the filtered configuration, so the blocker is set up only after
            // filtering.
            _timedBlocker.UpdateTimed(GetInterval());
            // Snapshots the provider list and exchange provider so OnSettingsChanged can tell
            // whether either changed.
            _configProviders = GetProviders();
            _configExchangeProvider = _configData.CoinSettings.BtcExchangeProvider;

            // A client instance does not refresh on system overview updates; it relies on the
            // settings, timer and UpdateAsync triggers.
            if (!isClient) {
                ObjectContainer.Get<ISystemOverviewManager>().OverviewUpdated += CoinServicesManagerSubLayer_OverviewUpdated;
            }
        }

        private void CoinServicesManagerSubLayer_OverviewUpdated(object sender, EventArgs e)
        {
            _btcExchangeRateUpdater.Update();
            _exchangeRateUpdater.UpdateExchangeRates();
            // Rates are refreshed here at once and again inside the forced update that follows.
            TriggerUpdate();
        }

        /// <summary>
        /// Each call subscribes again and starts another loop thread, so it is meant to be called
        /// once.
        /// </summary>
        public void Run()
        {
            var appContext = ObjectContainer.Get<IApplContext>();
            appContext.SettingsChanged += OnSettingsChanged;
            new Thread(DoUpdate) {Name = "CoinStats Thread", IsBackground = true}.Start ();
        }

        private void OnSettingsChanged(object sender, EventArgs e)
        {
            // If the last successful update was more than 10 seconds ago, the loop refreshes on
            // its next pass, whatever else changed.
            if ((DateTime.UtcNow - this._lastUpdate).TotalSeconds > 10.0)
            {
                this._initialForceRefresh = true;
            }
            _timedBlocker.UpdateTimed(GetInterval());
            // SequenceEqual is order-sensitive, so reordering the same providers counts as a
            // change: priority decides which provider's stats win.
            if (!_configProviders.SequenceEqual(_configData.CoinSettings.CoinStatProviderList) || _configExchangeProvider != _configData.CoinSettings.BtcExchangeProvider)
            {
                _configProviders = GetProviders();
                _configExchangeProvider = _configData.CoinSettings.BtcExchangeProvider;
                this._forceRefresh = true;
                this._sourceChanged = true;
            }
        }

        private void TriggerUpdate()
        {
            this._forceRefresh = true;
        }

        public Task UpdateAsync()
        {
            // The returned task is already complete before the update runs; the loop picks up the
            // flag within about a second.
            TriggerUpdate();
            return Task.CompletedTask;
        }

        public string GetProviderName(CoinStatProvider provider)
        {
            if (_providerNames.ContainsKey(provider))
            {
                return _providerNames[provider];
            }

            // Providers without a display name yield an empty string, not an exception.
            return string.Empty;
        }

        public bool RequiresKey(CoinStatProvider provider)
        {
            return provider == CoinStatProvider.CoinWarz ||
                   provider == CoinStatProvider.MinePoolStats;
        }

        /// <summary>
        /// Returns the configured providers in their order, then appends every other
        /// always-available provider in list order. Example: configured [WhatToMineApi, CoinWarz]
        /// gives [WhatToMineApi, CoinWarz, CoinStatsApi, NicehashApi, CoinToMine]. GetProviders
        /// returns a copy, so the appends leave the settings untouched.
        /// </summary>
        public List<CoinStatProvider> GetAllInPriority()
        {
            var res = GetProviders();
            foreach (var provider in _everAvailableProviders)
            {
                if (!res.Contains(provider))
                {
                    res.Add(provider);   
                }
            }

            return res;
        }

        private void DoUpdate()
        {
            while (!ObjectContainer.Get<IShutdownToken>().IsShuttingDown)
            {
                if (_forceRefresh || this._initialForceRefresh || _timedBlocker.TryPass())
                {
                    try
                    {
                        Logger.LogMessage("CoinStatsServiceManager Update, initial=" + _initialForceRefresh);
                        // Cleared before the update, not after, so a trigger that arrives while
                        // PerformUpdate runs sets it again and causes one more pass.
                        _forceRefresh = false;
                        _timedBlocker.ResetTimer();
                        PerformUpdate();
                        // Reached only on success; if PerformUpdate throws, the initial flag and
                        // source-changed flag stay set and _lastUpdate keeps its old time, so the
                        // loop retries on the next second.
                        this._initialForceRefresh = false;
                        this._lastUpdate = DateTime.UtcNow;
                        if (_sourceChanged)
                        {
                            SourceChanged?.Invoke(this, EventArgs.Empty);
                        }
                        _sourceChanged = false;
                    }
                    catch (Exception ex)
                    {
                        Logger.LogException(ex, false, "Failure while updating stats.");
                    }
                }

                ObjectContainer.Get<IShutdownToken>().SleepSecondsObserveShutdown(1);
            }
        }

        private int GetInterval()
        {
            // The switching interval is divided by 60 and floored at 1. Example: 300 gives 5; 30
            // gives 0, raised to 1. When managed switching with a custom interval is on and 5 is
            // below an UpdateInterval of 10, 5 is used; otherwise UpdateInterval applies.
            var profSwitchUpdateIntervalMin = Math.Max(1, _configData.ProfitSwitchingSettings.SwitchingInterval / 60);
            if (_configData.ProfitSwitchingSettings.EnableManaged && _configData.ProfitSwitchingSettings.UseCustom &&
                profSwitchUpdateIntervalMin < _configData.CoinSettings.UpdateInterval)
            {
                return profSwitchUpdateIntervalMin;
            }

            return _configData.CoinSettings.UpdateInterval;
        }

        /// <summary>
        /// Exchange rates come first so the coin stats and dynamic values read during this pass see
        /// fresh rates. Dynamic sources are evaluated after the merged list reaches the store, so
        /// their values are written after it.
        /// </summary>
        private void PerformUpdate()
        {
            //Fetch stats from server, calculators or any other 3rd party service
            _btcExchangeRateUpdater.Update();
            _exchangeRateUpdater.UpdateExchangeRates();
            _UpdateOverridesCoinStats();
            UpdateDynamicCoins();
            //Inform listeners
            UpdateDone();
        }

        private void UpdateDone()
        {
            Logger.LogMessage("Updated from all sources.");
            Updated?.Invoke(this, EventArgs.Empty);
        }

        private List<CoinStatProvider> GetProviders()
        {
            return new List<CoinStatProvider>(_configData.CoinSettings.CoinStatProviderList);
        }

        public bool IsProviderEnabled(CoinStatProvider provider)
        {
            return GetProviders().Contains(provider);
        }

        private void UpdateDynamicCoins()
        {
            // Only coins with a dynamic source are visited; the rest keep the values the store
            // already holds.
            var dynamicCoins = ObjectContainer.Get<ICoinStore>().GetAllCoinsAndStats().Where(d => d.Coin.HasDynamicSource).ToList();
            foreach (var coin in dynamicCoins)
            {
                // Collects a flag per property whose dynamic source returned no value; those
                // properties keep their previous values.
                CoinOverrideProperties errorProperties = 0;

                try
                {
                    if (coin.Coin.EffectiveDynamicDifficulty)
                    {
                        // Each property is evaluated independently, so one failing source does not
                        // stop the others. Example: difficulty evaluates, reward returns null, so
                        // Difficulty is set and FailedProperties ends as Reward.
                        var value = _dynamicSourceManager.EvaluateUrl(coin.Coin.DynamicDifficulty).Value;
                        if (value != null)
                        {
                            coin.Coin.Difficulty = value.Value;
                        }
                        else
                        {
                            errorProperties |= CoinOverrideProperties.Difficulty;
                        }

                        LogDynamicSource(coin.Coin.ShortName, "Difficulty", value);
                    }

                    if (coin.Coin.EffectiveDynamicReward)
                    {
                        var value = _dynamicSourceManager.EvaluateUrl(coin.Coin.DynamicReward).Value;
                        if (value != null)
                        {
                            coin.Coin.Reward = value.Value;
                        }
                        else
                        {
                            errorProperties |= CoinOverrideProperties.Reward;
                        }

                        LogDynamicSource(coin.Coin.ShortName, "BlockReward", value);
                    }

                    if (coin.Coin.EffectiveDynamicValueBtc)
                    {
                        var value = _dynamicSourceManager.EvaluateUrl(coin.Coin.DynamicValueBtc).Value;
                        if (value != null)
                        {
                            coin.Coin.ValueBtc = value.Value;
                        }
                        else
                        {
                            errorProperties |= CoinOverrideProperties.ValueBtc;
                        }

                        LogDynamicSource(coin.Coin.ShortName, "Price BTC", value);
                    }

                    if (coin.Coin.EffectiveDynamicValueUsd)
                    {
                        var value = _dynamicSourceManager.EvaluateUrl(coin.Coin.DynamicValueUsd).Value;
                        if (value != null)
                        {
                            coin.Coin.ValueUsd = value.Value;
                        }
                        else
                        {
                            errorProperties |= CoinOverrideProperties.ValueUsd;
                        }

                        LogDynamicSource(coin.Coin.ShortName, "Price USD", value);
                    }

                    if (coin.Coin.EffectiveDynamicNetHash)
                    {
                        var value = _dynamicSourceManager.EvaluateUrl(coin.Coin.DynamicNetHash).Value;
                        if (value != null)
                        {
                            coin.Coin.NetHash = value.Value;
                        }
                        else
                        {
                            errorProperties |= CoinOverrideProperties.NetHash;
                        }

                        LogDynamicSource(coin.Coin.ShortName, "Nethash", value);
                    }

                    if (coin.Coin.EffectiveDynamicBlockTime)
                    {
                        var value = _dynamicSourceManager.EvaluateUrl(coin.Coin.DynamicBlockTime).Value;
                        if (value != null)
                        {
                            coin.Coin.BlockTime = value.Value;
                        }
                        else
                        {
                            errorProperties |= CoinOverrideProperties.BlockTime;
                        }

                        LogDynamicSource(coin.Coin.ShortName, "BlockTime", value);
                    }
                }
                catch (Exception e)
                {
                    // An exception skips the coin's remaining properties, and those are not added
                    // to the failure flags.
                    Logger.LogException(e, true);
                }

                if (coin?.Coin != null)
                {
                    // Written on every pass, so a coin whose sources all succeed has its failure
                    // flags cleared to 0.
                    coin.Coin.FailedProperties = errorProperties;
                }
            }
        }

        private void LogDynamicSource(string shortName, string propName, double? value)
        {
            if (value != null)
            {
                Logger.LogMessage("Evaluated " + shortName + " " + propName + ": " + value);
            }
            else
            {
                Logger.LogMessage("Evaluated " + shortName + " " + propName + " (failed)");
            }
        }

        /// <summary>
        /// Merges stats from each configured provider in priority order, adds cloud-supplied coins,
        /// and pushes the result to the coin store.
        /// </summary>
        private List<CoinStats> _UpdateOverridesCoinStats()
        {
            List<CoinStats> allCoinStats = new List<CoinStats>();

            // Go through every selected backup coin stat provider in order
            foreach (var provider in GetProviders())
            {
                var coinStatsFromProvider = ObjectContainer.Get<ICoinStatSource>().GetAdapter(provider).GetCoinStats();
                if (coinStatsFromProvider != null && coinStatsFromProvider.Count > 0)
                {
                    var actualList = new List<CoinStats>();
                    foreach (var cs in coinStatsFromProvider)
                    {
                        // A ShortName and Algorithm pair already taken from an earlier provider is
                        // skipped, so the higher-priority provider wins. Duplicates within one
                        // provider's own list are all kept, because the check only looks at stats
                        // from earlier providers.
                        if (allCoinStats.Find(d => d.ShortName == cs.ShortName && d.Algorithm == cs.Algorithm) == null)
                        {
                            actualList.Add(cs);
                        }
                    }

                    allCoinStats.AddRange(actualList);
                }
                else
                {
                    // An empty NiceHash result is not logged as a warning; the stored fallback
                    // still applies to it.
                    if (provider != CoinStatProvider.NicehashApi)
                    {
                        Logger.LogWarning("Null, or 0 for coin stats coin stats provider: " + provider.ToString() + ", using preconfigured values read from db or file.");
                    }

                    // Stored stats carry the provider their adapter stamps (CoinStatsApi runs the
                    // WhatToMine adapter, NicehashApi the CoinToMine one), so they are matched by adapter.
                    var source = ObjectContainer.Get<ICoinStatSource>();
                    var preConf = _configData.CoinSettings.CoinStatsList
                        .FindAll(d => source.GetAdapter(d.SourceProviderType) == source.GetAdapter(provider));

                    // Stored fallback stats are added without the duplicate check used for live
                    // results.
                    allCoinStats.AddRange(preConf);
                }
            }

            //We must guarantee the correct algorithm for coins that have several mining algorithms
            if (allCoinStats != null)
            {
                foreach (var coin in allCoinStats)
                {
                    if (coin == null)
                    {
                        continue;
                    }

                    // Only coins with an algorithm are remapped, and only while the settings hold
                    // some mapping override; the override must have an empty FromAlgorithm and
                    // match the ShortName ignoring case.
                    if (_configData.CoinSettings.CoinMappingOverride.Count > 0 && !string.IsNullOrEmpty(coin.Algorithm))
                    {
                        var coinalgOverride = CoinStatsFactory.GetCoinOverrides().Find(d => d.ShortName.ToLower() == coin.ShortName.ToLower() && string.IsNullOrEmpty(d.FromAlgorithm));
                        if (coinalgOverride != null)
                        {
                            coin.Algorithm = coinalgOverride.Algorithm;
                        }
                    }
                }
            }

            // An empty merged list is not sent to the store, so the store keeps its previous
            // online list.
            if (allCoinStats != null && allCoinStats.Count > 0)
            {
                if (_configData.CoinSettings.CloudCoinStats?.Count > 0)
                {
                    foreach (var cl in _configData.CoinSettings.CloudCoinStats)
                    {
                        var aCoin = ObjectContainer.Get<ICoinStore>().GetAnyCoinByName(cl.ShortName);
                        var coinExists = allCoinStats.Exists(d => d.ShortName == cl.ShortName);
                        // A cloud coin is added only when the store knows the coin and no merged
                        // stat has its ShortName under any algorithm; it takes the store coin's
                        // algorithm and name.
                        if (aCoin != null && !coinExists)
                        {
                            allCoinStats.Add(new CoinStats()
                            {
                                ShortName = cl.ShortName,
                                Algorithm = aCoin.Algorithm,
                                Name = aCoin.Name,
                                PriceRelativeBtc = (double)cl.ValueBtc
                            });
                        }
                    }
                }

                ObjectContainer.Get<ICoinStore>().UpdateOnlineCoinList(allCoinStats);
            }

            return allCoinStats;
        }
    }
}
