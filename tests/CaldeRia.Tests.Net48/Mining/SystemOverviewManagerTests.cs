using CaldeRia.Infrastructure.Mining.SystemOverview;
using Xunit;

namespace CaldeRia.Tests.Mining
{
    [Collection(WebStandInCollection.Name)]
    public class SystemOverviewManagerTests
    {
        private readonly WebStandInServer server;

        public SystemOverviewManagerTests(WebStandInServer server)
        {
            this.server = server;
        }

        [Fact]
        public void UpdateNow_TakesTheOverview_AndKeepsNoDetailsFromABrokenReply()
        {
            this.server.Serve("api.vendor.example/prod/SystemOverview", "{\"CoinCalc\":{\"Version\":2,\"CoinExpFactor\":[{\"EDC\":3}]},\"CurrencyRate\":{\"List\":[{\"Symbol\":\"EUR\",\"Rate\":0.9}]}}");
            this.server.Serve("api.vendor.example/cachedprod/SystemDetails", "{\"Coins\":");
            var manager = new SystemOverviewManager();
            int overviewEvents = 0;
            manager.OverviewUpdated += (s, e) => overviewEvents++;

            manager.UpdateNow().Wait();

            Assert.Equal(1, overviewEvents);
            Assert.Equal(2, manager.DownloadedOverview.CoinCalc.Version);
            Assert.Equal("EUR", manager.DownloadedOverview.CurrencyRate.List[0].Symbol);
            Assert.Null(manager.DownloadedDetails);
        }
    }
}
