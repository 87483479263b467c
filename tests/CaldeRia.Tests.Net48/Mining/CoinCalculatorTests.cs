using System;
using System.Collections.Generic;
using CaldeRia.Infrastructure.Components.Currency;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.Pool;
using CaldeRia.Infrastructure.Contracts.Status;
using CaldeRia.Infrastructure.Intelligence;
using CaldeRia.Infrastructure.Mining.Currency;
using CaldeRia.Infrastructure.Mining.OnlineServices;
using CaldeRia.Infrastructure.Mining.Pools;
using GARVARO.Infrastructure;
using GARVARO.Infrastructure.Utils;
using Xunit;

namespace CaldeRia.Tests.Mining
{
    public class CoinCalculatorTests
    {
        /// <summary> The coin stats, settings and (no) online services the calculator reads through ObjectContainer. </summary>
        private sealed class Coins : ICoinStore, ICoinSettingsProvider, IOnlineServiceSource
        {
            public readonly Dictionary<string, CoinStats> Stats = new Dictionary<string, CoinStats>();

            public readonly CoinSettings Settings = new CoinSettings { LastBtcUsdValue = 40000 };

            public CoinSettings GetCoinSettings() => this.Settings;

            public CoinStats GetCoinStats(CoinBase coin) => this.Stats.TryGetValue(coin.ShortName, out CoinStats stats) ? stats : null;

            public event EventHandler<CoinPropertyUpdate> CoinPropertyUpdated { add { } remove { } }
            public bool DeleteUserDefinedCoin(string shortName) => throw new NotImplementedException();
            public CoinStats FastGetCoinStats(CoinBase coin) => throw new NotImplementedException();
            public List<CoinAndStats> GetAllCoinsAndStats() => throw new NotImplementedException();
            public CoinBase GetAnyCoinByName(string shortName) => null;
            public CoinBase GetCoinByIdentifier(CoinBase coin) => throw new NotImplementedException();
            public CoinBase GetCoinByIdentifier(CoinRef coinRef) => throw new NotImplementedException();
            public CoinBase GetCoinByName(string shortName, string algorithm) => throw new NotImplementedException();
            public CoinBase GetCoinByStringIdentifier(string dictIdentifier) => throw new NotImplementedException();
            public List<Coin> GetCoinList(bool includeUserDefined, bool currentWorking) => throw new NotImplementedException();
            public Coin GetGenericCoinByAlgorithm(string alg) => throw new NotImplementedException();
            public string GetImgSrcReference(CoinBase coin) => throw new NotImplementedException();
            public CoinStats GetStats(CoinBase coin, bool refreshCoinReference = false) => throw new NotImplementedException();
            public bool IsBlacklisted(string coinFullName) => throw new NotImplementedException();
            public void SetCoinProperties(CoinPropertyUpdate coinPropUpdate) => throw new NotImplementedException();
            public bool SetCoinProperties(string shortName, string name, string algorithm, CoinBase inputCoin, bool modifyOverrideStats) => throw new NotImplementedException();
            public void UpdateOnlineCoinList(List<CoinStats> statsList) => throw new NotImplementedException();
            public void UpdatePredefinedCoin(CoinBase coin) => throw new NotImplementedException();
            public string GetCoinImageName(CoinBase coin, bool returnNullIfNotFound = false) => throw new NotImplementedException();

            public OnlineServiceType GetProvider(SinglePool pool) => OnlineServiceType.NONE;
            public double GetRevenuePerDay(MinerBase miner, string algorithm, double hashRate) => throw new NotImplementedException();
            public double GetSecondaryRevenuePerDay(MinerBase miner, string algorithm, double hashRate) => throw new NotImplementedException();
            public void OpenWebSite(OnlineServiceType serviceType) => throw new NotImplementedException();
            public IOnlineServiceAdapter GetAdapter(OnlineServiceType serviceType) => throw new NotImplementedException();
            public List<OnlineServiceType> GetConfigurableServices() => throw new NotImplementedException();
            public List<IOnlineServiceAdapter> GetServiceList() => throw new NotImplementedException();
            public PredefinedPoolProvider GetPredefinedPoolProvider(OnlineServiceType serviceType, List<PredefinedPoolProvider> poolProviderList) => throw new NotImplementedException();
        }

        private static readonly Coins coins = Register();

        private static Coins Register()
        {
            var registered = new Coins();
            ObjectContainer.AddSingleton<ICoinStore>(registered, false);
            ObjectContainer.AddSingleton<ICoinSettingsProvider>(registered, false);
            ObjectContainer.AddSingleton<IOnlineServiceSource>(registered, false);
            ObjectContainer.AddSingleton(new CoinAdjustments(), false);
            return registered;
        }

        [Fact]
        public void RevenuePerDayBtc_SumsDifficultyCoinAndNetworkHashrateCoinOfADualMiner()
        {
            // 100 MH/s on a difficulty coin: 1e8 * 86400 * 2 / 2e15 (Ethash: 2^0) = 0.00864 coins at 0.05 BTC.
            coins.Stats["EDC"] = new CoinStats { ShortName = "EDC", Algorithm = "Ethash", Difficulty = 2e15, Reward = 2, PriceRelativeBtc = 0.05, ValueInBtc = true };
            // 50 MH/s of 500 MH/s in total, 60 s blocks of 10 coins: 1440 coins at 0.4 USD = 0.0144 BTC.
            coins.Stats["NHC"] = new CoinStats { ShortName = "NHC", Algorithm = "Blake2s", CalcMethod = CoinCalcMethod.NetHash, NetworkHashRate = 4.5e8, MinBlockTimeSec = 60, Reward = 10, PriceUSD = 0.4, ValueInBtc = false };
            var miner = new ExternalMiner { ID = 1, StatusUpdate = new StatusUpdate { MinerStatus = new MinerStatus { KHash5s = 100000, IsDualMining = true, SecondKHash5s = 50000 } } };
            var calculator = new CoinCalculator();

            double revenue = calculator.RevenuePerDayBtc(miner, new Coin(CoinClass.PreDefined, "EDC", "Ed", "Ethash"), new Coin(CoinClass.PreDefined, "NHC", "Nh", "Blake2s"));

            Assert.Equal(0.00864 * 0.05 + 0.0144, revenue, 10);
            Assert.Equal("$" + FormatHelper.SmartFormatValueDec(1000), calculator.FormatAsDisplayCurrency(0.025));
        }

        [Fact]
        public void FormatAndConvertCurrency_Vnd_HasNoDecimals()
        {
            coins.Settings.ExchangeRates[CurrencyType.VND] = 25000;

            string text = new CoinCalculator().FormatAndConvertCurrency(0.001, CurrencyType.VND);

            Assert.StartsWith(string.Format("{0:N0}", 1000000), text);
        }
    }
}
