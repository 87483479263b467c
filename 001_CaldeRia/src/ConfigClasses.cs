using CaldeRia.Components.CollectionManagers;
using CaldeRia.Entities.Settings;
using CaldeRia.Infrastructure.Components.Currency;
using GARVARO.Infrastructure;
using System;

/// <summary>
/// Collection of the user's own coins, backed by the persisted UserCoinList.
/// </summary>
internal sealed class UserCoinManager : CollectionManager<UserCoin>
{
    public UserCoinManager()
        : base(PersistentConfig<ConfigData>.Data.UserCoinList, 1)

    {
    }

    /// <summary>
    /// Position-based access, delegating bounds handling to GetItem.
    /// </summary>
    public CoinBase GetCoinAt(int index)
    {
        return GetItem(index);
    }
}

internal sealed class UrlBalanceSource : UrlDataSourceBase
{
    public UrlBalanceSource(string url) : base(url)
    {
    }

    /// <summary>
    /// Returns -1 when the download is empty or null, or when parsing fails. Otherwise returns the
    /// "balance" field in whole units.
    /// </summary>
    public override double ReadBalance(string address)
    {
        HttpFetcher fetcher = new HttpFetcher(BuildUrl(address));

        string json = fetcher.Download(true);
        double balance = -1;

        if (!string.IsNullOrEmpty(json))
        {
            try
            {
                // The raw value is divided by 10^18, so 2500000000000000000 becomes 2.5. A missing
                // "balance" field throws and leaves the result at -1.
                balance = Newtonsoft.Json.Linq.JObject.Parse(json)["balance"].ToObject<double>() / Math.Pow(10, 18);
            }
            catch (Exception)
            {

            }
        }

        return balance;
    }
}
