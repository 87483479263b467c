using System.Threading;
using CaldeRia.App.Shared.ClientServer.Interfaces;
using CaldeRia.App.Shared.CollectionManagers;
using CaldeRia.App.Shared.Pools.PoolBalances;
using CaldeRia.Infrastructure.Components.PoolBalances;
using CaldeRia.Infrastructure.Intelligence;
using CaldeRia.Tests.Coins;
using CaldeRia.Tests.Mining;
using GARVARO.Infrastructure;
using Xunit;

namespace CaldeRia.Tests.Balance
{
    [Collection(WebStandInCollection.Name)]
    public class PoolBalanceManagerTests
    {
        private readonly WebStandInServer server;

        public PoolBalanceManagerTests(WebStandInServer server)
        {
            this.server = server;
        }

        [Fact]
        public void GetAdapter_FindsTheAdapterNamedInThePoolsHost_OrByItsName()
        {
            CoinProgram.Run(dir =>
            {
                var manager = ObjectContainer.Get<IPoolBalanceManager>();

                Assert.Equal(OnlineServiceType.Zpool, manager.GetAdapter("stratum+tcp://btc.zpool.ca:3333").GetProviderType());
                Assert.Equal(OnlineServiceType.ZergPool, manager.GetAdapter("stratum+tcp://x11.eu.zergpool.com:3533").GetProviderType());
                Assert.Equal(OnlineServiceType.MiningDutch, manager.GetAdapter("stratum+tcp://eu.mining-dutch.nl:9999").GetProviderType());
                Assert.Equal("antpool.com", manager.GetAdapter("stratum+tcp://ss.antpool.com:3333").ProviderName);
                Assert.Null(manager.GetAdapter("stratum+tcp://pool.unknown.example:3333"));
                Assert.Null(manager.GetAdapter(null));
                // The program's own adapter beside the built-in ones.
                Assert.NotNull(manager.GetAdapterFromName("balancesext"));
                Assert.Null(manager.GetAdapterFromName("nosuchpool"));
            });
        }

        [Fact]
        public void Run_MarksAUserWhoseReplyBreaksTheAdapterAsFailed_AndSkipsAnEntryWithNoAdapter()
        {
            server.Serve("www.zergpool.com/api/wallet", "this is no json");
            CoinProgram.Run(dir =>
            {
                var balances = ObjectContainer.Get<IPoolBalanceCM>();
                var zerg = balances.CreateNewItem();
                zerg.ProviderType = OnlineServiceType.ZergPool;
                zerg.UserList.Add(new BalanceUser { User = "w1" });
                balances.CommitItem(zerg);
                var none = balances.CreateNewItem();
                none.CustomApiUrl = "https://pool.unknown.example";
                none.UserList.Add(new BalanceUser { User = "w2" });
                balances.CommitItem(none);
                var read = new ManualResetEventSlim();
                ObjectContainer.Get<IPoolBalanceCS>().Updated += (s, e) => read.Set();

                ObjectContainer.Get<IPoolBalanceManager>().Run();

                Assert.True(read.Wait(30000));
                var stats = balances.GetById(zerg.ID).GetUserStats("w1");
                Assert.True(stats.IsFailure);
                Assert.Equal(0, balances.GetById(zerg.ID).TotalStats.Balance);
                Assert.Empty(balances.GetById(none.ID).UserStatsDict);
            });
        }
    }
}
