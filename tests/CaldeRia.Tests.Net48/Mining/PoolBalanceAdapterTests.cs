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
    }
}
