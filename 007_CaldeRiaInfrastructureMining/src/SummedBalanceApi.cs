/*
 * Reads the first entry of the "data" array and adds its confirmed and unconfirmed balances. It
 * returns -1 on an empty reply or any parse error.
 */
using System;

using Newtonsoft.Json.Linq;
using CaldeRia.Infrastructure.Mining.BlockExplorer;
using GARVARO.Infrastructure.Web;

/// <summary>
/// Provides API access to block explorers reporting confirmed and unconfirmed balance separately
/// </summary>
sealed class SummedBalanceApi : BlockExplorerApiBase
{
    public SummedBalanceApi(string url) : base(url)
    {
    }

    public override double GetBalance(string walletId)
    {
        var wd = new WebDownloader(this.GetEffectiveUrl(walletId), null);
        string website = wd.GetString();
        double returnValue = -1;

        if (!string.IsNullOrEmpty(website))
        {
            try
            {
                var jsonData = JObject.Parse(website);
                // For example, a balance of 5 and an unconfirmed balance of -2 give 3.
                returnValue = jsonData["data"][0].Value<double>("balance") + jsonData["data"][0].Value<double>("unconfirmedBalance");

                // A pending outflow larger than the confirmed amount would give a negative sum, so
                // the result is clamped at zero.
                if (returnValue < 0)
                {
                    returnValue = 0; 
                }
            }
            catch (Exception)
            {
            }
        }

        return returnValue;
    }
}
