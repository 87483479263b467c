/*
 * Three balance readers that GetExplorer picks by URL shape: one subtracts two numeric downloads,
 * one pulls a number out of arbitrary response text, and one reads it from a JSON object. Each
 * starts from -1 and overwrites it only on success, so callers get -1 when a download is negative,
 * empty or unreadable.
 */
using System;
using System.Text;
using CaldeRia.Infrastructure.Mining.BlockExplorer;
using Newtonsoft.Json.Linq;
using GARVARO.Infrastructure;

internal sealed class DifferenceBalanceExplorer : BlockExplorerApiBase
{
    public DifferenceBalanceExplorer(string baseurl) : base(baseurl) { }

    /// <summary>
    /// Both paths are relative to the root that GetExplorer cut the URL down to, and that root ends
    /// in "/", so no extra slash is inserted. Example: 10.5 received and 4 sent gives 6.5.
    /// </summary>
    public override double GetBalance(string address)
    {
        double balance = -1;
        double balanceIn = GetDoubleValue("api/addr/totalReceived/" + address);
        double balanceOut = GetDoubleValue("api/addr/totalSent/" + address);
        // A negative value from either download counts as a failure, and -1 is returned instead of
        // a difference.
        if (balanceIn >= 0 && balanceOut >= 0)
        {
            balance = balanceIn - balanceOut;
        }
        return balance;
    }
}

internal sealed class ScrapingBalanceExplorer : BlockExplorerApiBase
{
    /// <summary>
    /// A null key makes GetBalance search for "balance".
    /// </summary>
    private string balanceKey;
    private StringPairList headers;

    public ScrapingBalanceExplorer(string baseurl, string key = null, StringPairList pairs = null)
        : base(baseurl)
    {
        balanceKey = key;
        headers = pairs;
    }

    public override double GetBalance(string address)
    {
        GARVARO.Infrastructure.Web.WebDownloader downloader =
            new GARVARO.Infrastructure.Web.WebDownloader(GetEffectiveUrl(address));

        // Each header pair is added to the downloader before the request is made.
        if (headers != null)
        {
            foreach (StringPair pair in headers)
            {
                downloader.AddHeader(pair.Key, pair.Value);
            }
        }

        string retVal = downloader.GetString(true);
        double retV = -1;

        if (!string.IsNullOrEmpty(retVal))
        {
            double parsed;

            #region body
            // If the whole body parses as a number (invariant culture, any number style), that
            // number is used directly; only otherwise does the key search below run.
            if (!double.TryParse(retVal, System.Globalization.NumberStyles.Any,
                System.Globalization.CultureInfo.InvariantCulture, out parsed))
            {
                // The key is searched for three ways in turn: exact case, then ignoring case, then
                // "balance" ignoring case. The last one resets keyLength to match the word that
                // was actually found.
                int balancePos = retVal.IndexOf(balanceKey ?? "balance");
                int keyLength = (balanceKey ?? "balance").Length;
                if (balancePos == -1) balancePos = retVal.IndexOf(balanceKey ?? "balance",
                   StringComparison.OrdinalIgnoreCase);
                if (balancePos == -1) { balancePos = retVal.IndexOf("balance",
                   StringComparison.OrdinalIgnoreCase); keyLength = "balance".Length; }

                // Trace for {"balance":"12.5"}: the key is found at index 2, the text after it is
                // ":"12.5"}, it is cut before '}', and the filter below leaves 12.5.
                if (balancePos > 0)
                {
                    // Skips the length of the key that matched.
                    retVal = retVal.Substring(balancePos + keyLength);
                    int endPos = retVal.IndexOfAny(new char[] { ',', '\r', '\n', '}', ']' });
                    if (endPos > 0)
                    {
                        retVal = retVal.Substring(0, endPos);
                        string r = string.Empty;

                        foreach (char c in retVal)
                        {
                            // Keeps only digits, '.', '-' and lowercase 'e', so quotes, colons and
                            // spaces drop out before the final parse.
                            if (char.IsDigit(c) || c == '.' || c == '-' || c == 'e') r += c.ToString();
                        }

                        if (double.TryParse(r, System.Globalization.NumberStyles.Any,
                            System.Globalization.CultureInfo.InvariantCulture, out parsed))
                        { retV = parsed; }
                    }
                }
            }
            else retV = parsed;
            #endregion

        }

        return retV;
    }
}

internal sealed class JsonBalanceExplorer : BlockExplorerApiBase
{
    public JsonBalanceExplorer(string baseurl) : base(baseurl) { }

    public override double GetBalance(string address)
    {
        GARVARO.Infrastructure.Web.WebDownloader downloader =
            new GARVARO.Infrastructure.Web.WebDownloader(GetEffectiveUrl(address));

        string retVal = downloader.GetString(true);
        double retV = -1;

        if (!string.IsNullOrEmpty(retVal))
        {
            try
            {
                JObject jobj = JObject.Parse(retVal);
                // Expects "balance" to hold an object whose first property's value is the number,
                // e.g. {"balance":{"confirmed":5}} gives 5. Any other shape or a parse error
                // throws, the exception is swallowed, and -1 is returned.
                retV = jobj["balance"].First.First.Value<double>();
            }
            catch (System.Exception) { }
        }

        return retV;
    }
}
