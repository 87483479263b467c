/*
 * Keeps exchange balances refreshed. It holds a cloned snapshot of the configured balances, and
 * when settings are saved it compares the stored balances with that snapshot; a difference
 * refreshes the snapshot and requests an update. PossibleRun is meant to be called periodically.
 * It runs an update when one was requested or when the timed blocker lets it pass. An update sends
 * the stored balances to the integration and raises Updated. Adapter and name lookups go straight
 * to the integration.
 */
using CaldeRia.App.Shared.Application;
using CaldeRia.App.Shared.ClientServer.Interfaces;
using CaldeRia.App.Shared.CollectionManagers;
using CaldeRia.Infrastructure.Mining.ExchangeBalances;
using CaldeRia.Infrastructure.Mining.ExchangeBalances.Adapters;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GARVARO.Infrastructure;

namespace CaldeRia.App.Shared.Coins.Balance.ExchangeBalances
{
    public class ExchangeBalanceManager : IExchangeBalanceManager, IExchangeBalanceCS
    {
        /// <summary>
        /// Lets PossibleRun through on a timed basis even when no update has been requested.
        /// </summary>
        private TimedBlocker _timedBlocker = new TimedBlocker(5);
        /// <summary>
        /// Set by a settings change or by UpdateAsync. It is cleared just before Run.
        /// </summary>
        private bool _requestUpdated = false;

        /// <summary>
        /// Cloned copies, used only to notice changes in SettingsSaved.
        /// </summary>
        private List<Infrastructure.Mining.ExchangeBalances.ExchangeBalance> _internalCollection = new List<Infrastructure.Mining.ExchangeBalances.ExchangeBalance>();

        private ExchangeBalanceIntegration _exchangeBalanceIntegration = new ExchangeBalanceIntegration();

        public event EventHandler Updated;

        private IExchangeBalanceCM _exchangeBalanceCM = ObjectContainer.Get<IExchangeBalanceCM>();

        public ExchangeBalanceManager()
        {
            ObjectContainer.Get<IApplContext>().SettingsChanged += SettingsSaved;
            UpdateInternalColletion();
        }

        /// <summary>
        /// Something changed. Update adapters
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SettingsSaved(object sender, EventArgs e)
        {
            // SequenceEqual compares element by element, in order, so a reordered list also counts
            // as a change.
            if (!_exchangeBalanceCM.GetAll().SequenceEqual(_internalCollection))
            {
                UpdateInternalColletion();
                _requestUpdated = true;
            }
        }

        void UpdateInternalColletion()
        {
            if (_exchangeBalanceCM != null)
            {
                var balances = _exchangeBalanceCM.GetAll();
                _internalCollection.Clear();
                balances.ForEach(x => _internalCollection.Add(x.Clone()));
            }
        }

        /// <summary>
        /// Update balances after some time (periodically). Better to pair with a timer that checks if balances need updating periodically
        /// </summary>
        public void PossibleRun()
        {
            // When an update was requested, the || skips TryPass, so the blocker is not consumed
            // on that call.
            if (_requestUpdated || _timedBlocker.TryPass())
            {
                _requestUpdated = false;
                Run();
            }
        }

        public Task UpdateAsync()
        {
            // Returns at once. The refresh itself happens on the next PossibleRun call.
            _requestUpdated = true;
            return Task.CompletedTask;
        }

        private void Run()
        {
            // Reads the stored balances directly rather than the snapshot, so settings saved since
            // the last comparison are included.
            _exchangeBalanceIntegration.UpdateBalance(_exchangeBalanceCM.GetAll());

            Updated?.Invoke(this, EventArgs.Empty);
        }

        public ExchangeBalanceAdapterBase GetAdapter(ExchangeProviderType providerType)
        {
            return _exchangeBalanceIntegration.GetAdapter(providerType);
        }

        public string GetDisplayName(Infrastructure.Mining.ExchangeBalances.ExchangeBalance exchangeBalance)
        {
            return _exchangeBalanceIntegration.GetDisplayName(exchangeBalance);
        }

        public Dictionary<ExchangeProviderType, string> GetNames()
        {
            return _exchangeBalanceIntegration.GetNames();
        }
    }
}
