using System;
using System.Linq;
using System.Text;
using CaldeRia.App.Shared.Coins.Balance.ExchangeBalances;
using CaldeRia.App.Shared.CollectionManagers;
using CaldeRia.Infrastructure.Mining.ExchangeBalances;
using CaldeRia.Infrastructure.Mining.ExchangeBalances.Adapters;
using CaldeRia.Tests.Mining;
using GARVARO.Infrastructure;
using Xunit;

namespace CaldeRia.Tests.Coins
{
    [Collection(WebStandInCollection.Name)]
    public class ExchangeBalanceManagerTests
    {
        private readonly WebStandInServer server;

        public ExchangeBalanceManagerTests(WebStandInServer server)
        {
            this.server = server;
        }

        [Fact]
        public void Run_ReadsTheConfiguredAccounts_AndOneWithABadSecretStaysEmpty()
        {
            server.Serve("api.binance.us/api/v3/account", "{\"balances\":[{\"asset\":\"BTC\",\"free\":\"0.75\"},{\"asset\":\"ETH\",\"free\":\"3\"}]}");
            server.Serve("api.kraken.com/0/private/Balance", "{\"error\":[],\"result\":{\"XXBT\":\"0.5\",\"DOT\":\"7\"}}");

            CoinProgram.Run(dir =>
            {
                var accounts = ObjectContainer.Get<IExchangeBalanceCM>();
                foreach (var account in new[]
                {
                    new ExchangeBalance { Description = "Binance", ProviderType = ExchangeProviderType.BinanceUs, ApiKey = "k", ApiSecret = "s" },
                    new ExchangeBalance { Description = "Kraken", ProviderType = ExchangeProviderType.Kraken, ApiKey = "k", ApiSecret = Convert.ToBase64String(Encoding.UTF8.GetBytes("kraken-secret")) },
                    // Kraken's secret is base64; this one is not, so its signing fails.
                    new ExchangeBalance { Description = "Kraken 2", ProviderType = ExchangeProviderType.Kraken, ApiKey = "k", ApiSecret = "not base64!" },
                })
                {
                    var item = accounts.CreateNewItem();
                    item.Description = account.Description;
                    item.ProviderType = account.ProviderType;
                    item.ApiKey = account.ApiKey;
                    item.ApiSecret = account.ApiSecret;
                    accounts.CommitItem(item);
                }
                var manager = (ExchangeBalanceManager)(ObjectContainer.Get<IExchangeBalanceManager>() ?? new ExchangeBalanceManager());
                int updates = 0;
                manager.Updated += (s, e) => updates++;

                manager.PossibleRun();

                Assert.Equal(1, updates);
                var balances = accounts.GetAll();
                Assert.Equal(new[] { "BTC:0.75", "ETH:3" }, balances[0].Balances.Select(b => b.CoinShortName + ":" + b.Balance));
                Assert.Equal(0.75, balances[0].TotalStats.BalanceBtcOnly);
                Assert.Equal(new[] { "BTC:0.5", "DOT:7" }, balances[1].Balances.Select(b => b.CoinShortName + ":" + b.Balance));
                Assert.Empty(balances[2].Balances);
                // Within its interval it does not run again.
                manager.PossibleRun();
                Assert.Equal(1, updates);
            });
        }

        [Fact]
        public void CompleteBalancesAndZcashAreReadFromTheExchangeReplies()
        {
            var poloniex = new PoloniexAdapter().ParseApi("{\"BTC\":{\"available\":\"0.25\",\"onOrders\":\"0.5\",\"btcValue\":\"0.75\"}}");
            var kraken = new KrakenAdapter().ParseApi("{\"error\":[],\"result\":{\"XZEC\":\"2\"}}");

            Assert.Equal(new[] { "BTC:0.25", "ZEC:2" }, poloniex.Concat(kraken).Select(b => b.CoinShortName + ":" + b.Balance));
        }
    }
}
