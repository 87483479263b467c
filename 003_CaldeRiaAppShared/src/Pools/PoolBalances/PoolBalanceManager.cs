using CaldeRia.App.Shared.Application;
using CaldeRia.App.Shared.ClientServer.Interfaces;
using CaldeRia.App.Shared.CollectionManagers;
using CaldeRia.Infrastructure.Components.PoolBalances;
using CaldeRia.Infrastructure.Intelligence;
using CaldeRia.Infrastructure.Mining.PoolBalances.Adapters;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using GARVARO.Infrastructure;

namespace CaldeRia.App.Shared.Pools.PoolBalances
{
    /// <summary>
    /// Reads the balances of the configured pool balance entries through the pool balance adapters:
    /// the entries generated for pools with their API on, and those the user entered. An entry takes
    /// the adapter of its provider type, else the one its custom API URL names (adapter name or pool URL).
    /// </summary>
    public class PoolBalanceManager : IPoolBalanceManager, IPoolBalanceCS
    {
        private readonly TimedBlocker _timedBlocker = new TimedBlocker(5);
        private bool _requestUpdated;

        private readonly List<PoolBalanceAdapterBase> _adapters = new List<PoolBalanceAdapterBase>
        {
            new AntPoolBalanceAdapter(), new BinancePoolBalanceAdapter(), new BsodPoolBalanceAdapter(), new EmcdBalanceAdapter(),
            new EthermineBalanceAdapter(), new F2PoolBalanceAdapter(), new IceminingBalanceAdapter(), new LuxorBalanceAdapter(),
            new MagicPoolBalanceAdapter(), new MiningDutchBalanceAdapter(), new MiningPoolHubBalanceAdapter(), new NanoBalanceAdapter(),
            new NicehashNewBalanceAdapter(), new NlPoolBalanceAdapter(), new PickaxeBalanceAdapter(), new ProHashingBalanceAdapter(),
            new SlushPoolBalanceAdapter(), new TwoMinersBalanceAdapter(), new ViaBtcBalanceAdapter(), new ZergPoolBalanceAdapter(),
            new ZpoolBalanceAdapter()
        };

        private readonly IPoolBalanceCM _poolBalanceCM = ObjectContainer.Get<IPoolBalanceCM>();

        private List<PoolBalance> _internalCollection = new List<PoolBalance>();

        public event EventHandler Updated;

        /// <summary>
        /// The program's own adapters beside the built-in ones.
        /// </summary>
        public PoolBalanceManager(IEnumerable<PoolBalanceAdapterBase> moreAdapters = null)
        {
            if (moreAdapters != null)
            {
                _adapters.AddRange(moreAdapters);
            }

            ObjectContainer.Get<IApplContext>().SettingsChanged += SettingsSaved;
            _internalCollection = _poolBalanceCM.GetAll().Select(d => d.Clone()).ToList();
        }

        /// <summary>
        /// The entries changed: read them again.
        /// </summary>
        private void SettingsSaved(object sender, EventArgs e)
        {
            if (!_poolBalanceCM.GetAll().SequenceEqual(_internalCollection))
            {
                _internalCollection = _poolBalanceCM.GetAll().Select(d => d.Clone()).ToList();
                _requestUpdated = true;
            }
        }

        /// <summary>
        /// Starts the reading: at once, then every five minutes or when the settings or a client ask for it.
        /// </summary>
        public void Run()
        {
            var shutdown = ObjectContainer.Get<IShutdownToken>();
            new Thread(() =>
            {
                while (!shutdown.IsShuttingDown)
                {
                    if (_requestUpdated || _timedBlocker.TryPass())
                    {
                        _requestUpdated = false;
                        Update();
                    }

                    shutdown.SleepSecondsObserveShutdown(1);
                }
            }) { IsBackground = true, Name = "Pool balances" }.Start();
        }

        public Task UpdateAsync()
        {
            _requestUpdated = true;
            return Task.CompletedTask;
        }

        public List<PoolBalance> GetList()
        {
            return _poolBalanceCM.GetAll();
        }

        /// <summary>
        /// The adapter for a pool's URL: the one whose name stands in the URL's host (dashes left
        /// out), the longest such name when several do.
        /// </summary>
        public PoolBalanceAdapterBase GetAdapter(string url)
        {
            if (string.IsNullOrEmpty(url))
                return null;

            string host = url;
            int scheme = host.IndexOf("://", StringComparison.Ordinal);
            if (scheme >= 0)
                host = host.Substring(scheme + 3);
            int end = host.IndexOfAny(new[] { ':', '/', '?' });
            if (end >= 0)
                host = host.Substring(0, end);
            host = host.Replace("-", string.Empty);

            return _adapters.SelectMany(a => GetNames(a).Select(n => new { Adapter = a, Name = n.Replace("-", string.Empty) }))
                .Where(a => host.IndexOf(a.Name, StringComparison.OrdinalIgnoreCase) >= 0)
                .OrderByDescending(a => a.Name.Length).FirstOrDefault()?.Adapter;
        }

        public PoolBalanceAdapterBase GetAdapterFromName(string name)
        {
            return _adapters.Find(a => GetNames(a).Any(n => string.Equals(n, name, StringComparison.OrdinalIgnoreCase)));
        }

        /// <summary>
        /// The names in an adapter's name: a provider type's name may list the type's members, and
        /// with them those of the empty type (None, Unknown), which name no pool.
        /// </summary>
        private static IEnumerable<string> GetNames(PoolBalanceAdapterBase adapter)
        {
            return (adapter.ProviderName ?? string.Empty).Split(',').Select(n => n.Trim())
                .Where(n => n.Length > 0 && !(Enum.TryParse(n, out OnlineServiceType type) && type == OnlineServiceType.None));
        }

        private PoolBalanceAdapterBase GetAdapter(PoolBalance poolBalance)
        {
            if (poolBalance.ProviderType != OnlineServiceType.None)
            {
                var adapter = _adapters.Find(a => a.GetProviderType() == poolBalance.ProviderType);
                if (adapter != null)
                    return adapter;
            }

            return GetAdapterFromName(poolBalance.CustomApiUrl) ?? GetAdapter(poolBalance.CustomApiUrl);
        }

        /// <summary>
        /// Rebuilds the generated entries, then reads each user of each entry; a user the adapter
        /// cannot read is marked as failed.
        /// </summary>
        private void Update()
        {
            try
            {
                _poolBalanceCM.ReconstructGenerated();
            }
            catch (Exception ex)
            {
                Logger.LogException(ex, true, "PoolBalanceManager.ReconstructGenerated");
            }

            var pools = ObjectContainer.Get<ISinglePoolCM>();
            foreach (var poolBalance in _poolBalanceCM.GetAll().ToList())
            {
                var adapter = GetAdapter(poolBalance);
                if (adapter == null)
                {
                    Logger.LogWarning("Pool balance " + poolBalance.GetDescription() + ": no adapter");
                    continue;
                }

                string coin = poolBalance.PoolId > 0 ? pools?.GetById(poolBalance.PoolId)?.Coin?.ShortName : null;
                if (string.IsNullOrEmpty(coin))
                    coin = BalanceUserStats.DefaultCoin;

                var statsDict = new SerializableDictionary<string, BalanceUserStats>();
                foreach (var user in poolBalance.UserList)
                {
                    List<BalanceUserStats> stats = null;
                    try
                    {
                        stats = adapter.GetBalance(user, coin, poolBalance);
                    }
                    catch (Exception ex)
                    {
                        Logger.LogException(ex, true, "Pool balance " + poolBalance.GetDescription() + " " + adapter.ProviderName);
                    }

                    if (stats == null)
                    {
                        stats = new List<BalanceUserStats> { new BalanceUserStats(user, coin) { IsFailure = true } };
                    }

                    foreach (var stat in stats)
                    {
                        if (stat.IsBitcoin() && !stat.IsFailure)
                            stat.BalanceBtc = stat.Balance;

                        string key = statsDict.ContainsKey(user.User ?? string.Empty) ? user.User + "/" + stat.Name + "/" + stat.CoinShortName : user.User ?? string.Empty;
                        statsDict[key] = stat;
                    }
                }

                poolBalance.UserStatsDict = statsDict;
                poolBalance.UpdateTotalStats();
            }

            Updated?.Invoke(this, EventArgs.Empty);
        }
    }
}
