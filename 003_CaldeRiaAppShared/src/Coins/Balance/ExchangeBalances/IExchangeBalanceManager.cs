/*
 * Declares the contract for exchange balances: getting the adapter for each provider type, naming
 * providers and balances, and a PossibleRun entry point.
 */
using CaldeRia.Infrastructure.Mining.ExchangeBalances;
using CaldeRia.Infrastructure.Mining.ExchangeBalances.Adapters;
using System.Collections.Generic;

namespace CaldeRia.App.Shared.Coins.Balance.ExchangeBalances
{
    public interface IExchangeBalanceManager
    {
        ExchangeBalanceAdapterBase GetAdapter(ExchangeProviderType providerType);
        Dictionary<ExchangeProviderType, string> GetNames();
        string GetDisplayName(ExchangeBalance exchangeBalance);
        void PossibleRun();
    }
}
