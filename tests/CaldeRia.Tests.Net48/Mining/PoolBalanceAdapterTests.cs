using CaldeRia.Infrastructure.Components.PoolBalances;
using CaldeRia.Infrastructure.Mining.PoolBalances.Adapters;
using Xunit;

namespace CaldeRia.Tests.Mining
{
    [Collection(WebStandInCollection.Name)]
    public class PoolBalanceAdapterTests
    {
        private readonly WebStandInServer server;

        public PoolBalanceAdapterTests(WebStandInServer server)
        {
            this.server = server;
        }

        [Fact]
        public void Nanopool_AsksForCoinAndAddress_AndReadsBalance()
        {
            this.server.Serve("api.nanopool.org/v1/xmr/balance/wallet1", "{\"status\":true,\"data\":1.75}");
            var user = new BalanceUser { User = "wallet1", Label = "rig" };

            var stats = new NanoBalanceAdapter().GetBalance(user, "XMR", null);

            Assert.Single(stats);
            Assert.Equal(1.75, stats[0].Balance);
            Assert.False(stats[0].IsFailure);
        }

        [Fact]
        public void Zergpool_ReadsYiimpWalletReply()
        {
            this.server.Serve("www.zergpool.com/api/wallet", "{\"currency\":\"LTC\",\"confirmed\":0.5,\"unconfirmed\":0.25,\"paid24h\":0.1}");
            var user = new BalanceUser { User = "wallet2" };

            var stats = new ZergPoolBalanceAdapter().GetBalance(user, "LTC", null);

            Assert.Equal(0.5, stats[0].Balance);
            Assert.Equal(0.25, stats[0].Pending);
            Assert.Equal(0.1, stats[0].PayoutLastDay);
        }

        [Fact]
        public void Luxor_WithoutKey_ReadsEachCoinInWholeCoins_AndLeavesOutCoinsWithNothing()
        {
            this.server.Serve("mining.luxor.tech/api/user/balances/preferences/ETH/miner3", "{\"balanceUnconfirmed\":2500000000000000000,\"paidTotal\":500000000000000000}");
            this.server.Serve("mining.luxor.tech/api/user/balances/preferences/BTC/miner3", "{\"balanceUnconfirmed\":0,\"paidTotal\":0}");

            var stats = new LuxorBalanceAdapter().GetBalance(new BalanceUser { User = "miner3" }, "ETH", null);

            Assert.Equal("ETH", Assert.Single(stats).Name);
            Assert.Equal(2.5, stats[0].Balance);
            Assert.Equal(0.5, stats[0].PayoutLastDay);
        }
    }
}
