using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using CaldeRia.App.Shared.ClientServer.Interfaces;
using CaldeRia.App.Shared.Coins.Balance.ExchangeBalances;
using CaldeRia.App.Shared.CollectionManagers;
using CaldeRia.App.Shared.MiningUi.Presentation;
using CaldeRia.App.Shared.WalletBalances;
using CaldeRia.Infrastructure.Components.Currency;
using CaldeRia.Infrastructure.Components.PoolBalances;
using CaldeRia.Infrastructure.Intelligence;
using CaldeRia.Infrastructure.Mining.ExchangeBalances;
using CaldeRia.Tests.Coins;
using CaldeRia.Tests.Mining;
using GARVARO.Infrastructure;
using Xunit;

namespace CaldeRia.Tests.Balance
{
    [Collection(WebStandInCollection.Name)]
    public class BalanceJobTests
    {
        private readonly WebStandInServer server;

        public BalanceJobTests(WebStandInServer server)
        {
            this.server = server;
        }

        [Fact]
        public void TheStartReadsPoolExchangeAndWalletBalances_AndTheDashboardShowsTheirBitcoin()
        {
            // Pools: Zpool (generated for a pool with its API on), AntPool (by its URL, signed), the program's own external balances.
            server.Serve("www.zpool.ca/api/wallet", "{\"currency\":\"BTC\",\"confirmed\":0.004,\"unconfirmed\":0.001,\"paid24h\":0.002}");
            server.Serve("pool.api.antpool.com/api/account.htm", "{\"code\":0,\"data\":{\"confirmed_reward\":0.02,\"today_reward\":0.001}}");
            server.Serve("api.minerpool.org/minerinfo", "{\"minerserverinfo\":{\"data\":[{\"SERVER_NAME\":\"jpool-eu\",\"UNPAID\":0.001,\"CONVERTED\":0.002}]}}");
            // Exchanges: Bittrex and Poloniex, each signing its request.
            server.Serve("bittrex.com/api/v1.1/account/getbalances", "{\"result\":[{\"Currency\":\"BTC\",\"Balance\":0.1},{\"Currency\":\"ETH\",\"Balance\":2}]}");
            server.Serve("poloniex.com/tradingApi", "{\"BTC\":\"0.05\",\"LTC\":\"3\"}");
            // Wallets: the built-in explorers of VTC and SIB, a BTC wallet on an explorer of its own.
            server.Serve("vtc.chainvibes.com/api/addr/v1/balance", "{\"balance\":{\"confirmed\":12.5}}");
            server.Serve("wbb.sibcoin.net/api/getBalance", "{\"data\":[{\"balance\":100,\"unconfirmedBalance\":5}]}");
            server.Serve("btc.explorer.example/api/addr/b1/balance", "{\"balance\":{\"confirmed\":0.5}}");

            CoinProgram.Run(dir =>
            {
                var pools = ObjectContainer.Get<ISinglePoolCM>();
                var pool = pools.CreateNewItem();
                pool.Url = "stratum+tcp://btc.zpool.ca:3333";
                pool.WalletAddress = "zwallet";
                pool.EnableApi = true;
                pool.OnlineServiceType = OnlineServiceType.Zpool;
                pools.CommitItem(pool);

                var poolBalances = ObjectContainer.Get<IPoolBalanceCM>();
                var ant = poolBalances.CreateNewItem();
                ant.Description = "Ant";
                ant.CustomApiUrl = "stratum+tcp://ss.antpool.com:3333";
                // The second user has no secret, which AntPool needs: it is not read.
                ant.UserList.Add(new BalanceUser { User = "ant1", ApiKey = "key", ApiKey2 = "secret" });
                ant.UserList.Add(new BalanceUser { User = "ant2", ApiKey = "key" });
                poolBalances.CommitItem(ant);
                var ext = poolBalances.CreateNewItem();
                ext.Description = "External";
                ext.CustomApiUrl = "BalancesExt";
                ext.UserList.Add(new BalanceUser { User = "m1", Label = "rig" });
                poolBalances.CommitItem(ext);
                var zpoolTypo = poolBalances.CreateNewItem();
                zpoolTypo.ProviderType = OnlineServiceType.Zpool;
                zpoolTypo.UserList.Add(new BalanceUser { User = "" });
                poolBalances.CommitItem(zpoolTypo);

                var exchanges = ObjectContainer.Get<IExchangeBalanceCM>();
                foreach (var type in new[] { ExchangeProviderType.Bittrex, ExchangeProviderType.Poloniex })
                {
                    var account = exchanges.CreateNewItem();
                    account.ProviderType = type;
                    account.ApiKey = "key";
                    account.ApiSecret = "secret";
                    exchanges.CommitItem(account);
                }

                var wallets = ObjectContainer.Get<IWalletCM>();
                foreach (var w in new[]
                {
                    new Wallet { Coin = new CoinRef("VTC", "lyra2v2"), Address = "v1" },
                    new Wallet { Coin = new CoinRef("SIB", "x11gost"), Address = "s1" },
                    new Wallet { Coin = new CoinRef("BTC", "sha256"), Address = "b1", ExplorerUrl = "https://btc.explorer.example/api/addr/[ADDRESS]/balance" },
                    // A coin with no built-in explorer and none given, and an address the explorer does not know.
                    new Wallet { Coin = new CoinRef("NOPE", "x"), Address = "n1" },
                    new Wallet { Coin = new CoinRef("VTC", "lyra2v2"), Address = "v2" },
                })
                {
                    var wallet = wallets.CreateNewItem();
                    wallet.Coin = w.Coin;
                    wallet.Address = w.Address;
                    wallet.ExplorerUrl = w.ExplorerUrl;
                    wallets.CommitItem(wallet);
                }

                var poolsRead = new ManualResetEventSlim();
                var walletsRead = new ManualResetEventSlim();
                var exchangesRead = new ManualResetEventSlim();
                ObjectContainer.Get<IPoolBalanceCS>().Updated += (s, e) => poolsRead.Set();
                ObjectContainer.Get<IWalletBalanceCS>().Updated += (s, e) => walletsRead.Set();
                ((IExchangeBalanceCS)ObjectContainer.Get<IExchangeBalanceManager>()).Updated += (s, e) => exchangesRead.Set();

                Components.AppContext.Instance.StartManagers();

                Assert.True(poolsRead.Wait(60000) && walletsRead.Wait(60000) && exchangesRead.Wait(60000));

                var balances = poolBalances.GetAll();
                var generated = balances.Single(b => b.IsGenerated());
                Assert.Equal("0.004 0.001 0.002 False", Show(generated.GetUserStats("zwallet")));
                Assert.Equal("0.02 0 0.001 False", Show(poolBalances.GetById(ant.ID).GetUserStats("ant1")));
                Assert.Single(poolBalances.GetById(ant.ID).UserStatsDict);
                Assert.Equal("0.003 0 -1 False", Show(poolBalances.GetById(ext.ID).GetUserStats("m1")));
                Assert.Equal("jpool-eu", poolBalances.GetById(ext.ID).GetUserStats("m1").Name);
                // An empty user is no account: the Yiimp read gives nothing.
                Assert.Empty(poolBalances.GetById(zpoolTypo.ID).UserStatsDict);

                Assert.Equal(new[] { "BTC:0.1", "ETH:2", "BTC:0.05", "LTC:3" }, exchanges.GetAll().SelectMany(x => x.Balances).Select(b => b.CoinShortName + ":" + b.Balance));

                Assert.Equal(new[] { "12.5 Success", "105 Success", "0.5 Success", "0 None", "0 Failed" },
                    wallets.GetAll().OrderBy(w => w.ID).Select(w => w.WalletStats.Balance + " " + w.WalletStats.Result));

                // The dashboard's presentation resolves its services once per process; this process starts the program more than once.
                foreach (var field in typeof(DashboardPresentation).GetFields(BindingFlags.NonPublic | BindingFlags.Static).Where(f => f.FieldType.IsInterface))
                    field.SetValue(null, typeof(ObjectContainer).GetMethod("Get").MakeGenericMethod(field.FieldType).Invoke(null, null));
                var dashboard = new DashboardPresentation(null).GetBalance();
                Assert.Equal(0.027, dashboard.PoolTotalBtc, 9);
                Assert.Equal(0.15, dashboard.ExchangeTotalBtc, 9);
                Assert.Equal(0.5, dashboard.WalletTotalBtc, 9);
            });
        }

        private static string Show(BalanceUserStats stats)
        {
            return stats.Balance + " " + stats.Pending + " " + stats.PayoutLastDay + " " + stats.IsFailure;
        }
    }
}
