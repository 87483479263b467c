using CaldeRia.Infrastructure.Mining.BlockExplorer;
using Xunit;

namespace CaldeRia.Tests.Mining
{
    [Collection(WebStandInCollection.Name)]
    public class BlockExplorerTests
    {
        private readonly WebStandInServer server;

        public BlockExplorerTests(WebStandInServer server)
        {
            this.server = server;
        }

        [Fact]
        public void TestExplorer_ReadsBalanceOfBuiltInCoinFromItsExplorer()
        {
            this.server.Serve("blockq.chainvibes.com/api/addr/totalReceived/addr1", "350000000");
            this.server.Serve("blockq.chainvibes.com/api/addr/totalSent/addr1", "100000000");
            BlockExplorer explorer = BlockExplorers.GetExplorerByCoinShortName("WUSD");

            double balance = BlockExplorers.TestExplorer(explorer.QueryUrl, "addr1", explorer.BalanceUnit, null);

            Assert.Equal(2.5, balance, 6);
        }

        [Fact]
        public void TestExplorer_ListBalanceExplorerReadsTheAmount()
        {
            this.server.Serve("phoneq.outerorbit.info/AToA/Accounts", "{\"Address\":\"addr2\",\"Amount\":12.5,\"balance\":99}");
            BlockExplorer explorer = BlockExplorers.GetExplorerByCoinShortName("PHONE");

            double balance = BlockExplorers.TestExplorer(explorer.QueryUrl, "addr2", explorer.BalanceUnit, null);

            Assert.Equal(12.5, balance);
        }

        [Fact]
        public void TestExplorer_ValueExplorerReadsATextReply()
        {
            this.server.Serve("xenq.outerorbit.info/api", "Id=addr3,Value=12.5,Fee=0.1");

            double balance = BlockExplorers.TestExplorer("https://xenq.outerorbit.info/api?Action=XEN-GetBalance&Address=[ADDRESS]", "addr3", ExplorerBalanceUnit.Standard, null);

            Assert.Equal(12.5, balance);
        }
    }
}
