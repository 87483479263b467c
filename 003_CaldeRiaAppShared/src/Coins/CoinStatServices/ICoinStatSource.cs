/*
 * Contract that maps a CoinStatProvider to its adapter and handles actions for each provider.
 * These actions are getting API info for a key, reporting calculator link support, opening the
 * provider web site, and opening a coin link built from a profit profile, coin stats and an
 * algorithm calculation.
 */
using CaldeRia.Infrastructure.Components.Currency;
using CaldeRia.App.Shared.Coins.CoinStatServices.Adapters;
using CaldeRia.Infrastructure.Mining.Currency;
using CaldeRia.App.Shared.ProfitSwitching;

namespace CaldeRia.App.Shared.Coins.CoinStatServices
{
    public interface ICoinStatSource
    {
        ICoinStatAdapter GetAdapter(CoinStatProvider statProvider);
        string GetApiInfo(CoinStatProvider statProvider, string apiKey);
        void OpenCoinLink(IProfitProfile profitProfile, CoinAndStats coinAndStats, CoinAlgorithmCalc algCalc);
        void OpenWebSite(CoinStatProvider statProvider);
        bool SupportsCalcLinks(CoinStatProvider statProvider);
    }
}
