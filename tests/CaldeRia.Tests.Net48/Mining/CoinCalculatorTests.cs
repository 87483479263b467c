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
        /// <summary> The coin stats and settings the calculator reads through ObjectContainer. </summary>
        private sealed class Coins : ICoinStore, ICoinSettingsProvider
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

        }

        /// <summary> An online service paying 0.001 BTC a day per MH/s, or none (NoValue) when set to fail. </summary>
        private sealed class ProfitService : IOnlineServiceAdapter
        {
            public OnlineServiceType Type;

            public bool Fails;

            public double GetMyRevenuePerDay(MinerBase miner, string algorithm, double hashRate) => this.Fails ? CoinCalculator.NoValue : hashRate / 1e6 * 0.001;
            public OnlineServiceType GetProviderType() => this.Type;
            public bool IsConfigurable() => false;
            public List<OnlineServiceEntry> GetServiceStats() => throw new NotImplementedException();
            public string GetWebSite() => throw new NotImplementedException();
            public string GetApiWebSite() => throw new NotImplementedException();
            public string GetApiInfo(string apiKey) => throw new NotImplementedException();
            public List<MiningRegion> GetRegions() => throw new NotImplementedException();
            public MiningRegion GetDefaultRegion() => throw new NotImplementedException();
            public void UpdateGeneratePoolProperties(GeneratePoolProperties properties, MiningRegion miningRegion, PoolService poolService) => throw new NotImplementedException();
            public string UpdateWorkerName(string worker) => throw new NotImplementedException();
        }

        private static readonly Coins coins = Register();

        private static Coins Register()
        {
            var registered = new Coins();
            ObjectContainer.AddSingleton<ICoinStore>(registered, false);
            ObjectContainer.AddSingleton<ICoinSettingsProvider>(registered, false);
            ObjectContainer.AddSingleton<IOnlineServiceSource>(new OnlineServiceSource(new List<IOnlineServiceAdapter>
            {
                new ProfitService { Type = OnlineServiceType.NiceHash },
                new ProfitService { Type = OnlineServiceType.Zpool, Fails = true }
            }), false);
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
        public void RevenuePerDayBtc_TakesThePoolServiceRevenueTimesItsFactor_AndFallsBackToStatsWhenTheServiceHasNone()
        {
            coins.Stats["EDC"] = new CoinStats { ShortName = "EDC", Algorithm = "Ethash", Difficulty = 2e15, Reward = 2, PriceRelativeBtc = 0.05, ValueInBtc = true };
            coins.Stats["ZPC"] = new CoinStats { ShortName = "ZPC", Algorithm = "Ethash", Difficulty = 1e15, Reward = 1, PriceRelativeBtc = 0.1, ValueInBtc = true };
            var miner = new ExternalMiner
            {
                ID = 2,
                StatusUpdate = new StatusUpdate { MinerStatus = new MinerStatus { KHash5s = 100000, IsDualMining = true, SecondKHash5s = 100000 } },
                PrimaryAssumePool = new SinglePool { OnlineServiceType = OnlineServiceType.NiceHash, ProfitFactor = 0.5 },
                SecondaryAssumePool = new SinglePool { OnlineServiceType = OnlineServiceType.Zpool, ProfitFactor = 0.5 }
            };

            double revenue = new CoinCalculator().RevenuePerDayBtc(miner, new Coin(CoinClass.PreDefined, "EDC", "Ed", "Ethash"), new Coin(CoinClass.PreDefined, "ZPC", "Zp", "Ethash"));

            // Online: 100 MH/s * 0.001 * 0.5; offline: 1e8 * 86400 / 1e15 = 0.00864 coins at 0.1 BTC, * 0.5.
            Assert.Equal(0.05 + 0.000432, revenue, 10);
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
