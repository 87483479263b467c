using System;

using Newtonsoft.Json.Linq;
using CaldeRia.Infrastructure.Mining.BlockExplorer;
using GARVARO.Infrastructure.Web;

/// <summary>
/// Provides API access to block explorers reporting the balance at the root of the reply
/// </summary>
sealed class RootValueBalanceApi : BlockExplorerApiBase
{
    public RootValueBalanceApi(string url) : base(url)
    {
        // nothing to do here
    }

    /// <summary>
    /// Returns -1 if the download is empty or the reply is not a JSON object.
    /// </summary>
    public override double GetBalance(string walletId)
    {
        var webClient = new WebDownloader(this.GetEffectiveUrl(walletId), null);
        var website = webClient.GetString();
        double returnValue = -1;
        if (!string.IsNullOrEmpty(website))
        {
            try
            {
                var jsonData = JObject.Parse(website);
                // A missing "result" field yields 0 rather than -1, because Value<double> on a
                // missing key returns the default.
                returnValue = jsonData.Value<double>("result");
            }
            catch (Exception)
            {
            }
        }
        return returnValue;
    }
}
