/*
 * Builds a dashboard snapshot of the miners a user group may see. The constructor filters all
 * miners through the security manager, then Refresh walks them once. That pass tallies counts per
 * device class, sums daily revenue, profit and power, and builds per-algorithm and per-coin group
 * stats. Global additional costs are applied after the loop, and each group list is cut to its top
 * eight. The getters format the stored BTC figures for display, and GetBalance sums pool, exchange
 * and bitcoin-wallet balances when the group has account-monitoring access.
 */
using CaldeRia.Infrastructure.Engines.Common.Engine;
using System.Collections.Generic;
using System.Linq;
using CaldeRia.App.Shared.Account;
using CaldeRia.App.Shared.Application.Security;
using CaldeRia.App.Shared.CollectionManagers;
using CaldeRia.App.Shared.Mining;
using CaldeRia.App.Shared.Mining.Calculators;
using CaldeRia.App.Shared.Settings;
using CaldeRia.App.Shared.Settings.Types;
using CaldeRia.Infrastructure.Components;
using CaldeRia.Infrastructure.Components.Currency;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Mining.Currency;
using CaldeRia.Infrastructure.Cloud.WebModels;
using GARVARO.Infrastructure;
using GARVARO.Infrastructure.Utils;

namespace CaldeRia.App.Shared.MiningUi.Presentation
{
    public class DashboardPresentation
    {
	    /// <summary>
	    /// Incremented for every miner in a running state, whether or not it is enabled, while
	    /// TotalCount may leave disabled miners out depending on the dashboard settings.
	    /// </summary>
	    public int RunningCount {get; private set;}
	    public int TotalCount { get; private set; }
	    public double RevenuePerDayBtc {get;set;}
	    /// <summary>
	    /// Derived on each read, so it reflects the final daily value: 0.001 BTC per day gives
	    /// 0.0303 BTC per month.
	    /// </summary>
	    public double RevenuePerMonthBtc {get{return RevenuePerDayBtc * 30.3;}}
	    public double ProfitPerDayBtc  {get;set;}
	    /// <summary>
	    /// Because it is computed on read, this uses ProfitPerDayBtc after the global additional
	    /// costs have been applied in Refresh.
	    /// </summary>
	    public double ProfitPerMonthBtc {get{return ProfitPerDayBtc * 30.3;}}
	    public double PowerUsage {get;set;}
	    public int GpuCount {get; private set;}
	    public int PgaCount {get; private set;}
	    public int AsicCount {get; private set;}
	    public int CpuCount {get; private set;}

	    /// <summary>
	    /// Per-class tallies of miners and devices; a miner whose engine is not ASIC-only, CPU-only
	    /// or GPU-only adds to none of them.
	    /// </summary>
	    public MinerDeviceModel Asic { get; set; } = new MinerDeviceModel();
	    public MinerDeviceModel Cpu { get; set; } = new MinerDeviceModel();
	    public MinerDeviceModel Gpu { get; set; } = new MinerDeviceModel();

	    public List<DashboardGroupStats> TopCoins { get; private set; }
	    public List<DashboardGroupStats> TopAlgs { get; private set; }

        /// <summary>
        /// Static fields are resolved from ObjectContainer once, when the type is first used, so
        /// the container must be populated before any DashboardPresentation is created.
        /// </summary>
        private static ISecurityManager securityManager = ObjectContainer.Get<ISecurityManager>();
        private static IExchangeBalanceCM exchangeBalanceCollectionManager = ObjectContainer.Get<IExchangeBalanceCM>();
        private static IPoolBalanceCM poolBalanceCollectionManager = ObjectContainer.Get<IPoolBalanceCM>();
        private static IWalletCM walletCollectionManager = ObjectContainer.Get<IWalletCM>();

        private List<MinerBase> miners;
        CoinCalculator calculator = new CoinCalculator(false);

        /// <summary>
        /// Keyed by algorithm name and by coin ShortName, and filled only for running miners that
        /// have a primary coin.
        /// </summary>
        Dictionary<string, DashboardGroupStats> algDic = new Dictionary<string, DashboardGroupStats>();
        Dictionary<string, DashboardGroupStats> coinDic = new Dictionary<string, DashboardGroupStats>();

        private UserGroup filterGroup;

        public DashboardPresentation(UserGroup filterGroup)
        {
            this.filterGroup = filterGroup;

            // This local shadows the field; the filtered list is stored in the field before
            // Refresh, which reads only the field.
            var miners = ObjectContainer.Get<IMinerCollection>().GetAllMiners();
            var minerGroups = ObjectContainer.Get<IMinerGroupCM>().GetVirtualAll(false);
            // The virtual groups are first narrowed to those allowed for filterGroup, and that
            // result decides which miners remain.
            miners = securityManager.FilterMiners(miners, securityManager.FilterVirtualGroups(minerGroups, filterGroup), filterGroup);
            this.miners = miners;

            Refresh();
        }

        private void Refresh()
        {
            var profitCalc = ObjectContainer.Get<IProfitCalculator>();
            var userData = ObjectContainer.Get<ConfigData>();

            // Only TotalCount is reset here; the other totals start from their defaults because
            // Refresh runs once, from the constructor.
            TotalCount = 0;
            foreach (var miner in miners)
            {
                var mp = new MinerPresentation(miner, filterGroup, TreeMode.Full);

                bool isRunning = false;
                // Disabled miners add to the total only when CountDisabledMiners is on.
                if (miner.Enabled || userData.DashboardSettings.CountDisabledMiners)
                {
                    TotalCount++;
                }

                if (miner.IsRunningState)
                {
                    RunningCount++;
                    isRunning = true;
                }

                // The engine checks run in this order and the first match wins, so a miner counts
                // in at most one class.
                if (EngineFactory.IsAsicOnly(miner.EngineType))
                {
                    this.Asic.TotalCount++;
                    if (isRunning)
                    {
                        this.Asic.RunningCount++;
                    }
                }
                else if (EngineFactory.IsCpuOnly(miner.EngineType))
                {
                    Cpu.TotalCount++;
                    if (isRunning)
                    {
                        Cpu.RunningCount++;
                    }
                }
                else if (EngineFactory.IsGpuOnly(miner.EngineType))
                {
                    this.Gpu.TotalCount++;
                    if (isRunning)
                    {
                        this.Gpu.RunningCount++;
                    }
                }

                var coin = mp.GetPrimaryCoin();

                if (isRunning)
                {
                    // These stay zero when no MinerStatus is reported, so the miner still adds its
                    // running count and revenue to its groups.
                    double hashRate5s = 0;
                    double hashRateAvg = 0;
                    int temp = 0;

                    var ci = mp.GetCoinInfo(false);
                    RevenuePerDayBtc += ci.RevenuePerDayValueBtc;
                    ProfitPerDayBtc += ci.ProfitPerDayValueBtc;
                    // Power is converted to an integer per miner before summing, while revenue and
                    // profit are summed as doubles.
                    PowerUsage += SafeConvert.ToInt32(ci.PowerUsageValue);

                    if (coin != null)
                    {
                        if (!algDic.ContainsKey(coin.Algorithm))
                        {
                            algDic.Add(coin.Algorithm, new DashboardGroupStats()
                            {
                                CoinAlgorithm = coin.Algorithm
                            });
                        }

                        algDic[coin.Algorithm].RunningMiners++;
                        if (miner.StatusUpdate?.MinerStatus != null)
                        {
                            // The kilohash figures are scaled to hashes: 250 KHash gives 250000.
                            hashRate5s = miner.StatusUpdate.MinerStatus.KHash5s * 1000;
                            hashRateAvg = miner.StatusUpdate.MinerStatus.KHashAvg * 1000;
                            temp = miner.GetDeviceTemperatures().Max;
                        }

                        algDic[coin.Algorithm].HashRate5s += hashRate5s;
                        algDic[coin.Algorithm].HashRateAvg += hashRateAvg;
                        algDic[coin.Algorithm].RevenuePerDayBtc += ci.RevenuePerDayValueBtc;
                        // A group keeps the highest temperature among its miners rather than a
                        // sum.
                        if (temp > algDic[coin.Algorithm].Temperature)
                        {
                            algDic[coin.Algorithm].Temperature = temp;
                        }

                        if (!coinDic.ContainsKey(coin.ShortName))
                        {
                            coinDic.Add(coin.ShortName, new DashboardGroupStats()
                            {
                                Coin = coin
                            });
                        }

                        coinDic[coin.ShortName].RunningMiners++;
                        coinDic[coin.ShortName].HashRate5s += hashRate5s;
                        coinDic[coin.ShortName].HashRateAvg += hashRateAvg;
                        coinDic[coin.ShortName].RevenuePerDayBtc += ci.RevenuePerDayValueBtc;
                        if (temp > coinDic[coin.ShortName].Temperature)
                        {
                            coinDic[coin.ShortName].Temperature = temp;
                        }
                    }
                }

                // Device counts come from the config status of every miner that reports one,
                // whether it is running or not.
                if (miner.StatusUpdate?.ConfigStatus != null)
                {
                    // The per-class DeviceCount always gets the full GPU and ASC counts, whatever
                    // CountAsicSubDevices says.
                    this.Gpu.DeviceCount += miner.StatusUpdate.ConfigStatus.GpuCount;
                    this.Asic.DeviceCount += miner.StatusUpdate.ConfigStatus.AscCount;

                    // This setting also governs GPU counting: a miner with 4 GPUs adds 4 when it
                    // is on and 1 when it is off.
                    if (userData.DashboardSettings.CountAsicSubDevices)
                    {
                        GpuCount += miner.StatusUpdate.ConfigStatus.GpuCount;
                    }
                    else if (miner.StatusUpdate.ConfigStatus.GpuCount > 0)
                    {
                        GpuCount++;
                    }

                    // PGA and CPU counts are always summed in full, with no per-miner option.
                    PgaCount += miner.StatusUpdate.ConfigStatus.PgaCount;

                    if (userData.DashboardSettings.CountAsicSubDevices)
                    {
                        AsicCount += miner.StatusUpdate.ConfigStatus.AscCount;
                    }
                    else if (miner.StatusUpdate.ConfigStatus.AscCount > 0)
                    {
                        AsicCount++;
                    }

                    CpuCount += miner.StatusUpdate.ConfigStatus.CpuCount;
                }
            }

            // Applied once to the totals after the loop; revenue is left without these
            // adjustments.
            ProfitPerDayBtc = profitCalc.GetProfitAfterGlobalAdditionalCosts(ProfitPerDayBtc);
            PowerUsage = profitCalc.GetPowerAfterGlobalAdditionalUsage(PowerUsage);

            TopAlgs = GetTop(algDic);
            TopCoins = GetTop(coinDic);
        }
        

        public string GetExchangeRate()
        {
            return calculator.FormatCurrentBtcExchangeRate();
        }

        public string GetRevenuePerDay()
        {
            return calculator.FormatAsDisplayCurrency(RevenuePerDayBtc);
        }

        public string GetRevenuePerMonth()
        {
            return calculator.FormatAsDisplayCurrency(RevenuePerMonthBtc);
        }

        public string GetProfitPerDay()
        {
            return calculator.FormatAsDisplayCurrency(ProfitPerDayBtc);
        }

        public string GetProfitPerMonth()
        {
            return calculator.FormatAsDisplayCurrency(ProfitPerMonthBtc);
        }

        public string GetPowerUsage()
        {
            return NumberFormatHelper.FormatPowerUsage(PowerUsage);
        }

	    /// <summary>
	    /// Copies the group values, sorts them by running miners and then by 5-second hash rate,
	    /// both descending, and keeps at most eight. With 11 groups, RemoveRange(8, 3) drops the
	    /// last three.
	    /// </summary>
	    private List<DashboardGroupStats> GetTop<T>(Dictionary<T,DashboardGroupStats> data)
	    {
		    List<DashboardGroupStats> mds = new List<DashboardGroupStats>();

		    foreach (var kvp in data)
		    {
			    mds.Add(kvp.Value);
		    }

		    mds = mds.OrderByDescending(d => d.RunningMiners).ThenByDescending(y => y.HashRate5s).ToList();

		    if (mds.Count > 8)
		    {
			    mds.RemoveRange(8, mds.Count - 8);
		    }

		    return mds;
	    }

        public DashboardBalanceModel GetBalance()
        {
            DashboardBalanceModel returnVal = new DashboardBalanceModel();
            // Without account-monitoring access the returned model keeps its default values.
            if (securityManager.HasAccess(Infrastructure.Shared.Security.SecureFeatureType.Monitoring_Account, this.filterGroup))
            {
                var poolBalances = poolBalanceCollectionManager.GetAll();
                foreach (var pb in poolBalances)
                {
                    // Pools with no total stats add zero to the sum.
                    returnVal.PoolTotalBtc += pb.TotalStats?.BalanceBtcOnly ?? 0;
                }

                var exchangeBalances = exchangeBalanceCollectionManager.GetAll();
                foreach (var pb in exchangeBalances)
                {
                    returnVal.ExchangeTotalBtc += pb.TotalStats?.BalanceBtcOnly ?? 0;
                }

                var walletBalances = walletCollectionManager.GetAll();
                foreach (var wb in walletBalances)
                {
                    // Only bitcoin wallets are summed, because the total is kept in BTC.
                    if (wb.IsBitcoin())
                    {
                        returnVal.WalletTotalBtc += wb.WalletStats.Balance;
                    }
                }
            }

            return returnVal;
        }
    }
}
