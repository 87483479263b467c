using System.Collections.Generic;
using CaldeRia.App.Shared.Intelligence.Scripting.Providers;
using CaldeRia.Infrastructure.Components.Currency;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.Pool;
using CaldeRia.Infrastructure.Contracts.Status;
using CaldeRia.Infrastructure.Intelligence;
using CaldeRia.Infrastructure.Mining.Currency;
using CaldeRia.Infrastructure.Mining.OnlineServices;
using CaldeRia.Tests.Coins;
using CaldeRia.Tests.Mining;
using GARVARO.Infrastructure;
using Xunit;

namespace CaldeRia.Tests.Online
{
    /// <summary> The online profitability services the desktop start hands to the online service source. </summary>
    [Collection(WebStandInCollection.Name)]
    public class OnlineServiceTests
    {
        private readonly WebStandInServer server;

        public OnlineServiceTests(WebStandInServer server)
        {
            this.server = server;
        }

        private static void AddCoins(params CoinStats[] stats)
        {
            ObjectContainer.Get<ICoinStore>().UpdateOnlineCoinList(new List<CoinStats>(stats));
        }

        [Fact]
        public void AServiceWithNoFigure_LeavesThePoolsRevenueToItsCoin_AndItsHiddenAddressGivesNoEntry()
        {
            CoinProgram.Run(dir =>
            {
                AddCoins(new CoinStats { ShortName = "RVN", Algorithm = "kawpow", Difficulty = 1e5, Reward = 2500, PriceRelativeBtc = 3e-7, ValueInBtc = true });
                var coin = new Coin(CoinClass.PreDefined, "RVN", "Ravencoin", "kawpow");
                var calculator = ObjectContainer.Get<ICoinCalculator>();
                double Revenue(OnlineServiceType type) => calculator.RevenuePerDayBtc(new ExternalMiner
                {
                    ID = 1,
                    StatusUpdate = new StatusUpdate { MinerStatus = new MinerStatus { KHash5s = 20000 } },
                    PrimaryAssumePool = new SinglePool { OnlineServiceType = type }
                }, coin, null);

                double fromCoin = Revenue(OnlineServiceType.None);
                Assert.True(fromCoin > 0);
                foreach (var type in new[] { OnlineServiceType.MiningBlackRock, OnlineServiceType.YiiMp, OnlineServiceType.BothMiner })
                {
                    Assert.Equal(type, ObjectContainer.Get<IOnlineServiceSource>().GetProvider(new SinglePool { OnlineServiceType = type }));
                    Assert.Equal(fromCoin, Revenue(type));
                }
                // Their addresses are hidden strings: the request fails, is logged, and gives none.
                Assert.Null(new OnlineServiceProvider().GetEntry(OnlineServiceType.MiningBlackRock, "kawpow"));
                Assert.Null(new OnlineServiceProvider().GetEntry(OnlineServiceType.YiiMp, "kawpow"));
            });
        }

        [Fact]
        public void TheBothMinerService_ReadsTheServedRatesOfTheCoinsTheStoreKnows()
        {
            server.Serve("api.bothminer.com/info", "{\"mners\":["
                + "{\"algo\":\"RVN\",\"revenue\":{\"value\":1e-12},\"beta\":5,\"hashrate\":{\"value\":2e9}},"
                + "{\"algo\":\"X16RV-2\",\"revenue\":{\"value\":2e-12},\"beta\":3,\"hashrate\":{\"value\":1e9}},"
                + "{\"algo\":\"NOPE\",\"revenue\":{\"value\":9e-12},\"beta\":1,\"hashrate\":{\"value\":1}}]}");
            CoinProgram.Run(dir =>
            {
                AddCoins(new CoinStats { ShortName = "RVN", Algorithm = "kawpow" }, new CoinStats { ShortName = "X16RV2", Algorithm = "x16rv2" });

                List<OnlineServiceEntry> entries = ObjectContainer.Get<IOnlineServiceSource>().GetAdapter(OnlineServiceType.BothMiner).GetServiceStats();

                Assert.Equal(new[] { "kawpow", "x16rv2" }, entries.ConvertAll(e => e.Algorithm));
                // Per second per hash: 1e-12 * 1e6 * 86400 BTC per MH/s a day.
                Assert.Equal(0.0864, entries[0].BtcPerMhsPerDay, 10);
                Assert.Equal(5, entries[0].Miners);
                Assert.Equal(2e9, entries[0].PoolHashrate);
                Assert.Equal(0.1728, new OnlineServiceProvider().GetEntry(OnlineServiceType.BothMiner, "x16rv2").BtcPerMhsPerDay, 10);
            });
        }
    }
}
