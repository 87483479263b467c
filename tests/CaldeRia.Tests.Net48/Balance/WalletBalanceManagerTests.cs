using System.IO;
using System.Threading;
using CaldeRia.App.Shared.ClientServer.Interfaces;
using CaldeRia.App.Shared.Coins.Balance.WalletBalances;
using CaldeRia.App.Shared.CollectionManagers;
using CaldeRia.App.Shared.WalletBalances;
using CaldeRia.Infrastructure.Components.Currency;
using CaldeRia.Tests.Coins;
using CaldeRia.Tests.Mining;
using GARVARO.Infrastructure;
using Xunit;

namespace CaldeRia.Tests.Balance
{
    [Collection(WebStandInCollection.Name)]
    public class WalletBalanceManagerTests
    {
        private readonly WebStandInServer server;

        public WalletBalanceManagerTests(WebStandInServer server)
        {
            this.server = server;
        }

        [Fact]
        public void AskedAgain_AWalletWhoseExplorerFailsKeepsTheBalanceReadBefore()
        {
            server.Serve("vtc.chainvibes.com/api/addr/w1/balance", "{\"balance\":{\"confirmed\":2.5}}");
            CoinProgram.Run(dir =>
            {
                var wallets = ObjectContainer.Get<IWalletCM>();
                var wallet = wallets.CreateNewItem();
                wallet.Coin = new CoinRef("VTC", "lyra2v2");
                wallet.Address = "w1";
                wallets.CommitItem(wallet);
                var read = new AutoResetEvent(false);
                var manager = ObjectContainer.Get<IWalletBalanceCS>();
                manager.Updated += (s, e) => read.Set();

                ObjectContainer.Get<IWalletBalanceManager>().Run();
                Assert.True(read.WaitOne(30000));
                Assert.Equal("2.5 Success", wallet.WalletStats.Balance + " " + wallet.WalletStats.Result);

                File.Delete(Path.Combine(server.Folder, "vtc.chainvibes.com/api/addr/w1/balance"));
                manager.UpdateAsync();
                Assert.True(read.WaitOne(30000));
                Assert.Equal("2.5 Failed", wallet.WalletStats.Balance + " " + wallet.WalletStats.Result);
            });
        }
    }
}
