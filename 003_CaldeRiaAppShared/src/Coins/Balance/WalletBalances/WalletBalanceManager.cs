using CaldeRia.App.Shared.Application;
using CaldeRia.App.Shared.ClientServer.Interfaces;
using CaldeRia.App.Shared.CollectionManagers;
using CaldeRia.App.Shared.WalletBalances;
using CaldeRia.Infrastructure.Mining.BlockExplorer;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using GARVARO.Infrastructure;

namespace CaldeRia.App.Shared.Coins.Balance.WalletBalances
{
    /// <summary>
    /// Reads the balance of each wallet from a block explorer: the wallet's own explorer URL, else
    /// the built-in explorer of its coin. A wallet with no address or no explorer is not read.
    /// </summary>
    public class WalletBalanceManager : IWalletBalanceManager, IWalletBalanceCS
    {
        private readonly TimedBlocker _timedBlocker = new TimedBlocker(5);
        private bool _requestUpdated;

        private readonly IWalletCM _walletCM = ObjectContainer.Get<IWalletCM>();

        private List<string> _internalCollection;

        public event EventHandler Updated;

        public WalletBalanceManager()
        {
            ObjectContainer.Get<IApplContext>().SettingsChanged += SettingsSaved;
            _internalCollection = GetKeys();
        }

        private List<string> GetKeys()
        {
            return _walletCM.GetAll().Select(w => w.ID + " " + w.Coin?.ShortName + " " + w.Address + " " + w.ExplorerUrl).ToList();
        }

        /// <summary>
        /// A wallet was added, removed or changed: read them again.
        /// </summary>
        private void SettingsSaved(object sender, EventArgs e)
        {
            var keys = GetKeys();
            if (!keys.SequenceEqual(_internalCollection))
            {
                _internalCollection = keys;
                _requestUpdated = true;
            }
        }

        /// <summary>
        /// Starts the reading: at once, then every five minutes or when the settings or a client ask for it.
        /// </summary>
        public void Run()
        {
            var shutdown = ObjectContainer.Get<IShutdownToken>();
            new Thread(() =>
            {
                while (!shutdown.IsShuttingDown)
                {
                    if (_requestUpdated || _timedBlocker.TryPass())
                    {
                        _requestUpdated = false;
                        Update();
                    }

                    shutdown.SleepSecondsObserveShutdown(1);
                }
            }) { IsBackground = true, Name = "Wallet balances" }.Start();
        }

        public Task UpdateAsync()
        {
            _requestUpdated = true;
            return Task.CompletedTask;
        }

        private void Update()
        {
            foreach (var wallet in _walletCM.GetAll().ToList())
            {
                wallet.WalletStats.Result = UpdateBalance(wallet);
            }

            Updated?.Invoke(this, EventArgs.Empty);
        }

        private static UpdateResult UpdateBalance(Wallet wallet)
        {
            string url = wallet.ExplorerUrl;
            var unit = ExplorerBalanceUnit.Standard;
            if (string.IsNullOrEmpty(url) && !string.IsNullOrEmpty(wallet.Coin?.ShortName))
            {
                var explorer = BlockExplorers.GetExplorerByCoinShortName(wallet.Coin.ShortName);
                url = explorer?.QueryUrl;
                unit = explorer?.BalanceUnit ?? unit;
            }

            if (string.IsNullOrEmpty(url) || string.IsNullOrEmpty(wallet.Address))
                return UpdateResult.None;

            try
            {
                double balance = BlockExplorers.TestExplorer(url, wallet.Address, unit, null);
                if (balance < 0)
                    return UpdateResult.Failed;
                wallet.WalletStats.Balance = balance;
                return UpdateResult.Success;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex, true, "Wallet balance " + wallet.Coin?.ShortName + " " + wallet.Address);
                return UpdateResult.Failed;
            }
        }
    }
}
