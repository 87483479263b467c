using CaldeRia.App.Shared.Coins.CoinStatServices;
using CaldeRia.App.Shared.Coins.DynamicSource;
using CaldeRia.Infrastructure.Components.Currency;
using CaldeRia.Infrastructure.Components.DynamicSource;
using CaldeRia.Tests.Mining;
using GARVARO.Infrastructure;
using GARVARO.Infrastructure.Utils;
using Xunit;

namespace CaldeRia.Tests.Coins
{
    /// <summary> User-scripted coin values: an expression over a URL's reply or a stat provider's last reply. </summary>
    [Collection(WebStandInCollection.Name)]
    public class DynamicSourceTests
    {
        private readonly WebStandInServer server;

        public DynamicSourceTests(WebStandInServer server)
        {
            this.server = server;
        }

        [Fact]
        public void EvaluateUrl_RunsTheExpressionOverTheReply_AndANumberReplyTakesTheAdditionalExpression()
        {
            server.Serve("pool.example/stats.json", "{\"pool\":{\"difficulty\":52000.5}}");
            server.Serve("pool.example/price.txt", "12.5");
            // The stand-in itself is on this machine, so the URL is read live each time.
            string baseUrl = WebHelper.RedirectBaseUrl.TrimEnd('/') + "/pool.example/";
            CoinProgram.Run(dir =>
            {
                var manager = new DynamicSourceManager();

                Assert.Equal(52000.5 - 500, manager.EvaluateUrl(new DynamicDataSource { Url = baseUrl + "stats.json", Expression = "(double)token[\"pool\"][\"difficulty\"]", AdditionalExpression = "500" }).Value);
                Assert.Equal(12.0, manager.EvaluateUrl(new DynamicDataSource { Url = baseUrl + "price.txt", AdditionalExpression = "0.5" }).Value);
                // An expression that does not compile gives no value.
                Assert.Null(manager.EvaluateUrl(new DynamicDataSource { Url = baseUrl + "stats.json", Expression = "token[", AdditionalExpression = "0" }).Value);
            });
        }

        [Fact]
        public void EvaluateString_WithoutAnAdditionalExpression_GivesTheExpressionsValue()
        {
            Assert.Equal(52000.5, new DynamicSourceManager().EvaluateString("{\"pool\":{\"difficulty\":52000.5}}", "(double)token[\"pool\"][\"difficulty\"]"));
        }

        [Fact]
        public void EvaluateUrl_WithAStatProvider_ReadsItsLastReply()
        {
            server.Serve("whattomine.com/coins.json", "{\"coins\":{\"EthereumClassic\":{\"id\":162,\"tag\":\"ETC\",\"algorithm\":\"etchash\",\"block_time\":13,\"block_reward\":2.5,\"difficulty\":1.8e15,\"exchange_rate\":0.0004,\"exchange_vol\":1}}}");
            server.Serve("whattomine.com/calculators.json", "{\"coins\":{}}");
            CoinProgram.Run(dir =>
            {
                ObjectContainer.Get<ICoinStatSource>().GetAdapter(CoinStatProvider.WhatToMine).GetCoinStats();

                var result = new DynamicSourceManager().EvaluateUrl(new DynamicDataSource
                {
                    StatProvider = CoinStatProvider.WhatToMine,
                    Expression = "(double)token[\"coins\"][\"EthereumClassic\"][\"difficulty\"]",
                    AdditionalExpression = "0"
                });

                Assert.Equal(1.8e15, result.Value);
            });
        }
    }
}
