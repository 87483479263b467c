using System;
using System.Collections.Generic;
using System.Linq;
using CaldeRia.Infrastructure.Mining.ExchangeBalances.Adapters;
using GARVARO.Infrastructure;

namespace CaldeRia.Infrastructure.Mining.ExchangeBalances
{
    /// <summary>
    /// The exchange balance adapters by provider type, and the reading of each stored exchange account through its adapter.
    /// </summary>
    public class ExchangeBalanceIntegration
    {
        private readonly Dictionary<ExchangeProviderType, ExchangeBalanceAdapterBase> adapters = new List<ExchangeBalanceAdapterBase>
        {
            new BinanceAdapter(), new BinanceUsAdapter(), new BitfinexAdapter(), new BittrexAdapter(), new CoinbaseAdapter(), new Crex24Adapter(),
            new GraviexAdapter(), new HitBtcAdapter(), new KrakenAdapter(), new KuCoinAdapter(), new PoloniexAdapter(), new StexAdapter()
        }.ToDictionary(a => a.ProviderType);

        public ExchangeBalanceAdapterBase GetAdapter(ExchangeProviderType providerType)
        {
            return this.adapters.TryGetValue(providerType, out ExchangeBalanceAdapterBase adapter) ? adapter : null;
        }

        public Dictionary<ExchangeProviderType, string> GetNames()
        {
            return this.adapters.Keys.ToDictionary(t => t, t => t.ToString());
        }

        public string GetDisplayName(ExchangeBalance exchangeBalance)
        {
            return exchangeBalance.GetDescription();
        }

        /// <summary>
        /// Reads every account; one that fails keeps the balances it had.
        /// </summary>
        public void UpdateBalance(List<ExchangeBalance> exchangeBalances)
        {
            foreach (ExchangeBalance exchangeBalance in exchangeBalances)
            {
                ExchangeBalanceAdapterBase adapter = this.GetAdapter(exchangeBalance.ProviderType);
                if (adapter == null)
                {
                    continue;
                }

                try
                {
                    exchangeBalance.SetBalances(adapter.GetBalance(exchangeBalance.ApiKey, exchangeBalance.ApiSecret));
                }
                catch (Exception ex)
                {
                    Logger.LogException(ex, true, "ExchangeBalanceIntegration " + exchangeBalance.GetDescription());
                }
            }
        }
    }
}
