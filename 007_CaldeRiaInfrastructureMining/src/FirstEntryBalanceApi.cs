/*
 * Looks up a wallet balance from a fixed faucet endpoint, ignoring the URL passed to the
 * constructor. The reply is parsed as JSON, and -1 is returned when the download is empty or
 * parsing fails.
 */
using Newtonsoft.Json.Linq;
using CaldeRia.Infrastructure.Mining.BlockExplorer;
using GARVARO.Infrastructure;
using GARVARO.Infrastructure.Utils;
using System;

/// <summary>
/// Provides API access to a faucet service reporting the balance in its first entry
/// </summary>
sealed class FirstEntryBalanceApi : BlockExplorerApiBase
{
    public FirstEntryBalanceApi(string url) : base(string.Empty)
    {
    }

    public override double GetBalance(string walletId)
    {
        var walletData = WebHelper.SafeDownloadString(string.Format("https://allinvain.com/api/?action=getbalance&tosigner=1&address={0}", walletId));

        if (!string.IsNullOrEmpty(walletData))
        {
            try
            {
                var jsonData = JObject.Parse(walletData);
                // First is the first property of the root object, and its First is that property's
                // value, from which "balance" is read. For example, {"w":{"balance":2.5}} gives
                // 2.5.
                return jsonData.First.First.Value<double>("balance");
            }
            catch (Exception ex)
            {
                // A parse or shape error is logged, and the method then falls through to the -1
                // result.
                Logger.LogException(ex);
            }
        }

        return -1.0;
    }
}
