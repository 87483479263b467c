using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using CaldeRia.App.Shared.Coins.CoinStatServices;
using CaldeRia.Infrastructure.Components.Currency;
using CaldeRia.Infrastructure.Mining.Currency;
using CaldeRia.Tests.Mining;
using GARVARO.Infrastructure;
using Xunit;

namespace CaldeRia.Tests.Coins
{
    [Collection(WebStandInCollection.Name)]
    public class CoinServicesRefreshTests
    {
        private readonly WebStandInServer server;

        public CoinServicesRefreshTests(WebStandInServer server)
        {
            this.server = server;
        }

        /// <summary> The vendor's rates and its coin list of ETC alone, and WhatToMine's stats of ETC. </summary>
        private void ServeRatesAndEtc()
        {
            server.Serve("api.vendor.example/prod/SystemOverview",
                "{\"BtcExchangeRate\":{\"CoinbaseRate\":64000.5,\"BinanceRate\":63990},\"CurrencyRate\":{\"List\":[{\"Symbol\":\"EUR\",\"Rate\":0.92}]}}");
            server.Serve("api.vendor.example/cachedprod/SystemDetails",
                "{\"Coins\":{\"Version\":3,\"List\":[{\"ShortName\":\"ETC\",\"Name\":\"Ethereum Classic\",\"Algorithm\":\"etchash\"}]}}");
            server.Serve("whattomine.com/coins.json",
                "{\"coins\":{\"EthereumClassic\":{\"id\":162,\"tag\":\"ETC\",\"algorithm\":\"etchash\",\"block_time\":13.5,\"block_reward\":2.56,\"difficulty\":1.8e15,\"exchange_rate\":0.00041,\"exchange_vol\":35}}}");
            server.Serve("whattomine.com/calculators.json", "{\"coins\":{}}");
        }

        [Fact]
        public void Refresh_TakesRatesAndCoinStats_AndAProviderWithoutDataKeepsItsStoredStats()
        {
            ServeRatesAndEtc();

            CoinProgram.Run(dir =>
            {
                var settings = CoinProgram.Config.CoinSettings;
                settings.CoinStatProviderList = new List<CoinStatProvider> { CoinStatProvider.WhatToMine, CoinStatProvider.CoinToMine };
                // Stored from an earlier refresh; CoinToMine has no key and answers nothing now.
                settings.CoinStatsList = new List<CoinStats> { new CoinStats { ShortName = "RVN", Algorithm = "kawpow", SourceProviderType = CoinStatProvider.CoinToMine, PriceRelativeBtc = 3e-7 } };
                var manager = ObjectContainer.Get<ICoinServicesManager>();
                var updated = new ManualResetEventSlim();
                ((CoinServicesManager)manager).Updated += (s, e) => updated.Set();

                ObjectContainer.Get<CaldeRia.Infrastructure.Mining.SystemOverview.ISystemOverviewManager>().UpdateNow().Wait();
                manager.Run();

                Assert.True(updated.Wait(TimeSpan.FromSeconds(20)));
                Assert.Equal(64000.5, settings.LastBtcUsdValue);
                Assert.Equal(0.92, settings.ExchangeRates[CurrencyType.EUR]);
                Assert.Equal(new[] { "ETC", "RVN" }, settings.CoinStatsList.Select(s => s.ShortName));
                Assert.Equal(0.00041, ObjectContainer.Get<ICoinStore>().GetStats(ObjectContainer.Get<ICoinStore>().GetCoinByName("ETC", "etchash")).PriceRelativeBtc);
                Assert.Equal("WhatToMine", manager.GetProviderName(CoinStatProvider.WhatToMine));
                Assert.True(manager.RequiresKey(CoinStatProvider.CoinWarz));
            });
        }

        [Fact]
        public void Start_WithOnlyAWithdrawnProviderStored_FallsBackToTheDefaultAndQueriesIt()
        {
            ServeRatesAndEtc();

            CoinProgram.Run(dir =>
            {
                var settings = CoinProgram.Config.CoinSettings;
                settings.CoinStatProviderList = new List<CoinStatProvider> { CoinStatProvider.MinePoolStats };
                settings.CoinStatsList = new List<CoinStats>();
                var manager = new CoinServicesManager(true);
                var updated = new ManualResetEventSlim();
                manager.Updated += (s, e) => updated.Set();

                ObjectContainer.Get<CaldeRia.Infrastructure.Mining.SystemOverview.ISystemOverviewManager>().UpdateNow().Wait();
                manager.Run();

                Assert.True(updated.Wait(TimeSpan.FromSeconds(20)));
                Assert.Equal(CoinStatProvider.CoinStatsApi, settings.CoinStatProviderList.Single());
                Assert.Equal(new[] { "ETC" }, settings.CoinStatsList.Select(s => s.ShortName));
            });
        }
    }
}
