using System;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using CaldeRia.Infrastructure.Mining.ExchangeBalances;
using CaldeRia.Infrastructure.Mining.ExchangeBalances.Adapters;
using Xunit;

namespace CaldeRia.Tests.Mining
{
    [Collection(WebStandInCollection.Name)]
    public class ExchangeBalanceAdapterTests
    {
        private readonly WebStandInServer server;

        public ExchangeBalanceAdapterTests(WebStandInServer server)
        {
            this.server = server;
        }

        [Fact]
        public void UpdateBalance_ReadsEachAccountThroughItsAdapter_AndAFailingOneKeepsItsBalances()
        {
            this.server.Serve("api.binance.us/api/v3/account", "{\"balances\":[{\"asset\":\"BTC\",\"free\":\"0.75\"},{\"asset\":\"ETH\",\"free\":\"3\"}]}");
            var binanceUs = new ExchangeBalance { ID = 1, ProviderType = ExchangeProviderType.BinanceUs, ApiKey = "key", ApiSecret = "secret" };
            var bittrex = new ExchangeBalance { ID = 2, ProviderType = ExchangeProviderType.Bittrex, ApiKey = "key", ApiSecret = "secret" };
            bittrex.SetBalances(new List<BalanceEntry> { new BalanceEntry { CoinShortName = "BTC", Balance = 0.1 } });

            new ExchangeBalanceIntegration().UpdateBalance(new List<ExchangeBalance> { binanceUs, bittrex });

            Assert.Equal(0.75, binanceUs.TotalStats.BalanceBtcOnly);
            Assert.Equal(2, binanceUs.Balances.Count);
            Assert.Equal(0.1, bittrex.TotalStats.BalanceBtcOnly);
        }

        [Fact]
        public void KuCoinGetBalance_ReadsFromTheExchangeHost()
        {
            this.server.Serve("api.kucoin.com/v1/account/balances", "{\"data\":[]}");

            Assert.Empty(new KuCoinAdapter().GetBalance("key", "secret"));
        }
    }
}
