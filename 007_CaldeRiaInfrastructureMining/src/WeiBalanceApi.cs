/*
 * Reads the "result" field of the explorer's JSON reply and converts it from wei to whole units.
 * It returns -1 on an empty reply, on a missing field or on a parse failure.
 */
using System;
using Newtonsoft.Json.Linq;
using CaldeRia.Infrastructure.Mining.BlockExplorer;
using GARVARO.Infrastructure.Web;

/// <summary>
/// Provides API access to explorers reporting the balance in wei
/// </summary>
sealed class WeiBalanceApi : BlockExplorerApiBase
{
    public WeiBalanceApi(string url) : base(url)
    {
    }

    public override double GetBalance(string walletId)
    {
        var webClient = new WebDownloader(this.GetEffectiveUrl(walletId), null);
        string website = webClient.GetString();
        double returnValue = -1;

        if (!string.IsNullOrEmpty(website))
        {
            try
            {
                // One unit is 10^18 wei, so "1500000000000000000" gives 1.5. A missing "result"
                // throws here and leaves -1.
                returnValue = JObject.Parse(website)["result"].ToObject<double>() / 1000000000000000000.0;
            }
            catch (Exception)
            {
            }
        }
        return returnValue;
    }
}
