using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using CaldeRia.App.Shared.Coins.CoinStatServices;
using CaldeRia.App.Shared.CollectionManagers;
using CaldeRia.Infrastructure.Components.Currency;
using CaldeRia.Infrastructure.Components.DynamicSource;
using CaldeRia.Infrastructure.Mining.Currency;
using CaldeRia.Infrastructure.Mining.SystemOverview;
using CaldeRia.Tests.Mining;
using GARVARO.Infrastructure;
using GARVARO.Infrastructure.Utils;
using Xunit;

namespace CaldeRia.Tests.Coins
{
    [Collection(WebStandInCollection.Name)]
    public class ProfitCalculationTests
    {
        private readonly WebStandInServer server;

        public ProfitCalculationTests(WebStandInServer server)
        {
            this.server = server;
        }

        [Fact]
        public void CoinsPerDay_EtchashDifficultyCountsHashes_Sha256CountsUnitsOf2To32()
        {
            CoinProgram.Run(dir =>
            {
                var calculator = ObjectContainer.Get<ICoinCalculator>();
                var etc = new CoinStats { ShortName = "ETC", Algorithm = "etchash", Difficulty = 1.8e15, Reward = 2.56, PriceRelativeBtc = 0.0004, ValueInBtc = true, SourceProviderType = CoinStatProvider.WhatToMine };
                var btc = new CoinStats { ShortName = "BTC", Algorithm = "sha256", Difficulty = 9e13, Reward = 3.125, SourceProviderType = CoinStatProvider.WhatToMine };

                // 500 MH/s: 5e8 * 86400 * 2.56 / 1.8e15 coins a day.
                Assert.Equal(0.06144, calculator.CalculateCoinsPerDay(etc, 5e8), 10);
                Assert.Equal(0.06144 * 0.0004, calculator.StaticRevenuePerDayInBtc(5e8, etc), 12);
                // 100 TH/s: 1e14 * 86400 * 3.125 / (9e13 * 2^32).
                Assert.Equal(1e14 * 86400 * 3.125 / (9e13 * Math.Pow(2, 32)), calculator.CalculateCoinsPerDay(btc, 1e14), 15);
            });
        }

        [Fact]
        public void Refresh_DefaultProviderServingNoCoins_KeepsTheStoredStatsOfItsAdapter()
        {
            server.Serve("api.vendor.example/prod/SystemOverview", "{}");
            server.Serve("api.vendor.example/cachedprod/SystemDetails",
                "{\"Coins\":{\"Version\":3,\"List\":[{\"ShortName\":\"RVN\",\"Name\":\"Ravencoin\",\"Algorithm\":\"kawpow\"}]}}");
            server.Serve("whattomine.com/coins.json", "{\"coins\":{}}");
            server.Serve("whattomine.com/calculators.json", "{\"coins\":{}}");

            CoinProgram.Run(dir =>
            {
                var settings = CoinProgram.Config.CoinSettings;
                // The start's default provider for a new configuration runs the WhatToMine adapter,
                // whose stats are stamped WhatToMine.
                Assert.Equal(CoinStatProvider.CoinStatsApi, settings.CoinStatProviderList.Single());
                settings.CoinStatsList = new List<CoinStats> { new CoinStats { ShortName = "RVN", Algorithm = "kawpow", SourceProviderType = CoinStatProvider.WhatToMine, PriceRelativeBtc = 3e-7 } };
                var manager = (CoinServicesManager)ObjectContainer.Get<ICoinServicesManager>();
                var updated = new ManualResetEventSlim();
                manager.Updated += (s, e) => updated.Set();

                ObjectContainer.Get<ISystemOverviewManager>().UpdateNow().Wait();
                manager.Run();

                Assert.True(updated.Wait(TimeSpan.FromSeconds(20)));
                Assert.Equal(new[] { "RVN" }, CoinProgram.Config.OnlineCoinList.Select(c => c.ShortName));
            });
        }

        [Fact]
        public void Refresh_SetsTheUserCoinsScriptedDifficulty_AndMarksTheOneWhoseExpressionFails()
        {
            server.Serve("pool.example/myc.json", "{\"network\":{\"difficulty\":7.5e9}}");
            // No provider serves coins and no coin details have come: the refresh still reaches the user coins.
            server.Serve("whattomine.com/coins.json", "{\"coins\":{}}");
            string url = WebHelper.RedirectBaseUrl.TrimEnd('/') + "/pool.example/myc.json";

            CoinProgram.Run(dir =>
            {
                // The store reads the user coins through an ObjectLoader, which keeps the first collection of the process.
                var userCoins = new ObjectLoader<IUserCoinCM>().Get();
                foreach (var (name, expression) in new[] { ("MYC", "(double)token[\"network\"][\"difficulty\"]"), ("BAD", "token[") })
                {
                    var coin = userCoins.CreateNewItem();
                    coin.ShortName = name;
                    coin.Algorithm = "etchash";
                    coin.Difficulty = 1;
                    coin.OverrideStatsDifficulty = true;
                    coin.DynamicDifficulty = new DynamicDataSource { Url = url, Expression = expression, AdditionalExpression = "0" };
                    userCoins.CommitItem(coin);
                }
                var manager = (CoinServicesManager)ObjectContainer.Get<ICoinServicesManager>();
                var updated = new ManualResetEventSlim();
                manager.Updated += (s, e) => updated.Set();

                manager.Run();

                Assert.True(updated.Wait(TimeSpan.FromSeconds(30)));
                var coins = userCoins.GetAll();
                Assert.Equal(7.5e9, coins.Single(c => c.ShortName == "MYC").Difficulty);
                Assert.Equal(CoinOverrideProperties.None, coins.Single(c => c.ShortName == "MYC").FailedProperties);
                Assert.Equal(1, coins.Single(c => c.ShortName == "BAD").Difficulty);
                Assert.Equal(CoinOverrideProperties.Difficulty, coins.Single(c => c.ShortName == "BAD").FailedProperties);
            });
        }
        [Fact]
        public void CoinCalcFactors_ADownloadOfAHigherVersionReplacesTheBuiltInOnes_AnOlderOneIsSkipped()
        {
            const string Sections = ",\"AlgorithmExpFactorWildcard\":[],\"CoinExpFactor\":[],\"SpecialAdjustments\":[],\"CoinSpecialAdjustments\":[],\"AlgorithmOverride\":[]}}";
            CoinProgram.Run(dir =>
            {
                var overview = ObjectContainer.Get<ISystemOverviewManager>();
                var calculator = ObjectContainer.Get<ICoinCalculator>();

                // The built-in factors are version 1.
                server.Serve("api.vendor.example/prod/SystemOverview", "{\"CoinCalc\":{\"Version\":1,\"AlgorithmExpFactor\":[{\"kawpow\":8}]" + Sections);
                overview.UpdateNow().Wait();
                Assert.Equal(32, calculator.GetExpFactor("kawpow", "RVN"));
                Assert.Equal(0, calculator.GetExpFactor("etchash", "ETC"));

                server.Serve("api.vendor.example/prod/SystemOverview", "{\"CoinCalc\":{\"Version\":2,\"AlgorithmExpFactor\":[{\"kawpow\":24}]" + Sections);
                overview.UpdateNow().Wait();
                // Looked up under another coin, past the 20-second cache of the first answer.
                Assert.Equal(24, calculator.GetExpFactor("kawpow", "NEOX"));
                Assert.Equal(32, calculator.GetExpFactor("etchash", "EXP"));
            });
        }
    }
}
