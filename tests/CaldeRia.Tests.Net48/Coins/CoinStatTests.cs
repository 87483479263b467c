using System.Linq;
using CaldeRia.App.Shared.Coins.CoinStatServices;
using CaldeRia.Infrastructure.Components.Currency;
using CaldeRia.Infrastructure.Mining.SystemOverview;
using CaldeRia.Tests.Mining;
using GARVARO.Infrastructure;
using Xunit;

namespace CaldeRia.Tests.Coins
{
    [Collection(WebStandInCollection.Name)]
    public class CoinStatTests
    {
        private const string Details =
            "{\"Coins\":{\"Version\":3,\"List\":[{\"ShortName\":\"ETC\",\"Name\":\"Ethereum Classic\",\"Algorithm\":\"etchash\"}," +
            "{\"ShortName\":\"RVN\",\"Name\":\"Ravencoin\",\"Algorithm\":\"kawpow\"}]}," +
            "\"WhatToMine\":{\"Version\":2,\"Mapping\":{\"RAVEN\":\"RVN\"},\"PredefinedCoinUrls\":[\"https://whattomine.com/coins/234.json\"]}}";

        private const string WhatToMineCoins =
            "{\"coins\":{" +
            "\"EthereumClassic\":{\"id\":162,\"tag\":\"ETC\",\"algorithm\":\"etchash\",\"block_time\":13.5,\"block_reward\":2.56,\"block_reward24\":2.5," +
            "\"difficulty\":1.8e15,\"difficulty24\":1.7e15,\"nethash\":1.3e14,\"exchange_rate\":0.00041,\"exchange_vol\":35.2}," +
            "\"Ravencoin\":{\"id\":234,\"tag\":\"RAVEN\",\"algorithm\":\"kawpow\",\"block_time\":60,\"block_reward\":2500,\"block_reward24\":2500," +
            "\"difficulty\":98000,\"difficulty24\":97000,\"nethash\":4.1e12,\"exchange_rate\":3.1e-7,\"exchange_vol\":0.004}," +
            "\"Aion\":{\"id\":1,\"tag\":\"AION\",\"algorithm\":\"equihash\",\"block_time\":10,\"exchange_rate\":1e-6}}}";

        private readonly WebStandInServer server;

        public CoinStatTests(WebStandInServer server)
        {
            this.server = server;
        }

        [Fact]
        public void WhatToMine_ReadsTheServedCoins_WithTheProviderDetailsAndTheVolumeFilter()
        {
            server.Serve("api.vendor.example/prod/SystemOverview", "{}");
            server.Serve("api.vendor.example/cachedprod/SystemDetails", Details);
            server.Serve("whattomine.com/coins.json", WhatToMineCoins);
            server.Serve("whattomine.com/calculators.json", "{\"coins\":{}}");
            // A single-coin document, listed by the provider details.
            server.Serve("whattomine.com/coins/234.json", "{\"id\":99,\"tag\":\"FLUX\",\"algorithm\":\"zelhash\",\"block_time\":30,\"block_reward\":7.5,\"difficulty\":40000,\"exchange_rate\":1.1e-5,\"exchange_vol\":2}");

            CoinProgram.Run(dir =>
            {
                // The user's own URL that serves nothing is logged and skipped.
                CoinProgram.Config.CoinSettings.WhatToMineUserDefinedUrls = "https://whattomine.com/coins/missing.json";
                ObjectContainer.Get<ISystemOverviewManager>().UpdateNow().Wait();

                var stats = ObjectContainer.Get<ICoinStatSource>().GetAdapter(CoinStatProvider.WhatToMine).GetCoinStats();

                Assert.Equal(new[] { "ETC", "RVN", "FLUX" }, stats.Select(s => s.ShortName));
                var etc = stats[0];
                Assert.Equal("etchash", etc.Algorithm);
                Assert.Equal(CoinStatProvider.WhatToMine, etc.SourceProviderType);
                Assert.Equal(1.8e15, etc.Difficulty);
                Assert.Equal(2.56, etc.Reward);
                Assert.Equal(0.00041, etc.PriceRelativeBtc);
                Assert.False(etc.NoVolumeComply);
                // Below the minimum volume (0.02 BTC) of the default filter.
                Assert.True(stats[1].NoVolumeComply);
            });
        }

        [Fact]
        public void WhatToMine_CalculatorLink_CarriesPowerAndPowerPrice()
        {
            CoinProgram.Run(dir =>
            {
                var adapter = ObjectContainer.Get<ICoinStatSource>().GetAdapter(CoinStatProvider.WhatToMine);
                var stats = new CoinStats { LinkId = "162", Reward = 2.56, Difficulty = 1.8e15 };

                string url = adapter.GetCalcUrl(stats, 60, 120, 0.15);

                Assert.StartsWith("https://whattomine.com/coins/162?hr=60&p=120&fee=0.0&cost=0.15&", url);
                Assert.Null(adapter.GetCalcUrl(new CoinStats(), 60, 120, 0.15));
            });
        }

        [Fact]
        public void CoinToMine_WithKeyReadsItsCoins_AndAWrongKeyGivesNoList()
        {
            server.Serve("cointomine.com/api/new/api.php",
                "{\"1\":{\"tag\":\"etchash\",\"name\":\"ETC\",\"navbar_title\":\"Ethereum Classic\",\"blocks\":100,\"estimated_rate\":13," +
                "\"difficulty\":1.8e15,\"reward\":2.56,\"hashrate_units\":\"bittrex\",\"hashrate\":0.0004,\"exchange_rate\":50,\"volume\":0,\"price\":0," +
                "\"exchanges\":{\"bittrex\":{\"symbol\":\"bittrex\",\"hash_value\":0.0004,\"rate_value\":50},\"binance\":{\"symbol\":\"binance\",\"hash_value\":0.00045,\"rate_value\":40}}}," +
                "\"2\":{\"tag\":\"sha256\",\"name\":\"BTC\",\"navbar_title\":\"Bitcoin\",\"difficulty\":9e13,\"reward\":3.125,\"hashrate\":0.9}," +
                "\"3\":{\"tag\":\"x\",\"name\":\"CTM\",\"navbar_title\":\"CoinToMine news\"}}");

            CoinProgram.Run(dir =>
            {
                CoinProgram.Config.CoinSettings.CoinToMineApiKey = "k1";
                var stats = ObjectContainer.Get<ICoinStatSource>().GetAdapter(CoinStatProvider.CoinToMine).GetCoinStats();

                Assert.Equal(new[] { "ETC", "BTC" }, stats.Select(s => s.ShortName));
                Assert.Equal(CoinStatProvider.CoinToMine, stats[0].SourceProviderType);
                // The exchange with the best rate among those it lists.
                Assert.Equal(0.00045, stats[0].PriceRelativeBtc);
                Assert.Equal("Binance", stats[0].Exchange);
                Assert.Equal(1, stats[1].PriceRelativeBtc);
            });

            server.Serve("cointomine.com/api/new/api.php", "wrong api key");
            CoinProgram.Run(dir =>
            {
                CoinProgram.Config.CoinSettings.CoinToMineApiKey = "bad";
                Assert.Null(ObjectContainer.Get<ICoinStatSource>().GetAdapter(CoinStatProvider.CoinToMine).GetCoinStats());
            });
        }

        [Fact]
        public void CoinWarz_AddressIsAHiddenString_SoTheRefreshGivesNoList()
        {
            CoinProgram.Run(dir =>
            {
                CoinProgram.Config.CoinSettings.CoinWarzApiKey = "k";
                Assert.Null(ObjectContainer.Get<ICoinStatSource>().GetAdapter(CoinStatProvider.CoinWarz).GetCoinStats());
            });
        }
    }
}
