/*
 * Contract for a coin statistics source: it fetches a list of coin stats, describes API access for
 * a key, reports its web site, and can build calculator URLs from hashrate, power and electricity
 * price.
 */
using CaldeRia.Infrastructure.Components.Currency;
using System.Collections.Generic;

namespace CaldeRia.App.Shared.Coins.CoinStatServices.Adapters
{
    public interface ICoinStatAdapter
    {
        List<CoinStats> GetCoinStats();
        string GetApiInfo(string apiKey);
        string GetWebSite();
        string GetCalcUrl(CoinStats stats, double hashrate, double power, double electricityPriceUsd);
        bool SupportsCalcUrl();
        List<string> GetLastApiResponse();
    }
}
