/*
 * Maps coin short names to balance-lookup URL templates, and picks the balance reader class that
 * handles a URL by looking at the URL's shape. Each template carries an [ADDRESS] placeholder.
 * GetExplorer tests the URL for fixed path and query fragments in a set order and returns the
 * first matching BlockExplorerApiBase subclass. If nothing matches, it falls back to a
 * text-scraping reader. BlockExplorerApiBase supplies URL building and a single-number download
 * that the readers share, and GetUnitValue scales a positive raw balance from its unit, so
 * TestExplorer chains reader choice, download and scaling in one call.
 */
using System;
using System.Collections.Generic;
using GARVARO.Infrastructure;

namespace CaldeRia.Infrastructure.Mining.BlockExplorer
{
    /// <summary>
    /// Pairs one URL template with the unit its raw balance is reported in; both can be changed
    /// through the setters after construction.
    /// </summary>
    public class BlockExplorer
    {
        string queryUrl;
        ExplorerBalanceUnit balanceUnit;

        /// <summary>
        /// The default unit, Standard, has no branch in GetUnitValue, so balances read with it are
        /// returned unscaled.
        /// </summary>
        public BlockExplorer(string queryUrl, ExplorerBalanceUnit unit = ExplorerBalanceUnit.Standard)
        {
            QueryUrl = queryUrl;
            BalanceUnit = unit;
        }

        public string QueryUrl
        {
            get { return queryUrl; }
            set { queryUrl = value; }
        }

        public ExplorerBalanceUnit BalanceUnit
        {
            get { return balanceUnit; }
            set { balanceUnit = value; }
        }
    }

    /// <summary>
    /// Each subclass implements GetBalance on top of GetEffectiveUrl or GetDoubleValue, and both of
    /// those work from the base URL given at construction.
    /// </summary>
    public abstract class BlockExplorerApiBase
    {
        private string baseUrl;
        public abstract double GetBalance(string address);

        public BlockExplorerApiBase(string baseurl)
        {
            baseUrl = baseurl;
        }

        protected string GetEffectiveUrl(string additionalUrl)
        {
            // A null base counts as empty, so in that case the result is just additionalUrl with
            // no slash added.
            string url = baseUrl ?? string.Empty;

            if (url.Contains("[ADDRESS]"))
            {
                return url.Replace("[ADDRESS]", additionalUrl);
            }

            if (!string.IsNullOrEmpty(baseUrl) && !baseUrl.EndsWith("/") &&
                !additionalUrl.StartsWith("/"))
            {
                url += "/";
            }
            return url + additionalUrl;
        }

        /// <summary>
        /// Builds the URL as above and returns the WebDownloader's numeric reading of the response;
        /// no request headers are set on this path.
        /// </summary>
        protected double GetDoubleValue(string additionalUrl)
        {
            return new GARVARO.Infrastructure.Web
                .WebDownloader(GetEffectiveUrl(additionalUrl)).GetDoubleValue();
        }
    }

    public class BlockExplorers
    {
        public BlockExplorers() { }

        /// <summary>
        /// A static table shared by every caller, using the default case-sensitive string keys, so
        /// "eth" does not find "ETH". The BlockExplorer objects are handed out by reference, so
        /// setting QueryUrl or BalanceUnit on a returned object changes it for all later lookups.
        /// Example: an E18 entry whose raw balance reads 2.5e18 scales to 2.5.
        /// </summary>
        static Dictionary<string, BlockExplorer> explorersByCoinShortName =
            new Dictionary<string, BlockExplorer>()
        {
            { "WUSD", new BlockExplorer("https://blockq.chainvibes.com" +
                      "/api/address/[ADDRESS]/balance",
             ExplorerBalanceUnit.Satoshi) },
            { "X", new BlockExplorer("https://xbalances.chainvibes.com/" +
                      "api/addr/[ADDRESS]/balance",
             ExplorerBalanceUnit.Standard) },
            { "XVG", new BlockExplorer("https://xvgbalances." +
                      "chainvibes.com/api/addr/[ADDRESS]/balance",
             ExplorerBalanceUnit.Standard) },
            { "NIM", new BlockExplorer("https://nimq.chainvibes.com/api" +
                      "/address/[ADDRESS]/balance",
             ExplorerBalanceUnit.Standard) },
            { "PHONE", new BlockExplorer("https://phoneq.outerorbit.info/" +
                      "AToA/Accounts?Action=ListBalance&Address=[ADDRESS]",
             ExplorerBalanceUnit.Standard) },
            { "ETH", new BlockExplorer("https://owl.endless.chainvibes.com/" +
                      "api/accounts/balance?account=[ADDRESS]",
             ExplorerBalanceUnit.E18) },
            { "ETC", new BlockExplorer("https://owletc.csminer.info/" +
                      "api/accounts/balance?account=[ADDRESS]",
             ExplorerBalanceUnit.E18) },
            { "VTC", new BlockExplorer("https://vtc.chainvibes.com/api/addr" +
                      "/[ADDRESS]/balance",
             ExplorerBalanceUnit.Standard) },
            { "EQ", new BlockExplorer("https://equitq.chainvibes.com/api/" +
                      "address/[ADDRESS]/balance",
             ExplorerBalanceUnit.Satoshi) },
            { "EQLB", new BlockExplorer("https://eqlb.outerorbit.info/AToA/" +
                      "Accounts?Action=ListBalance&Address=[ADDRESS]",
             ExplorerBalanceUnit.Standard) },
            { "XWC", new BlockExplorer("https://xwcbalances.chainvibes.com/" +
                      "api/addr/[ADDRESS]/balance",
             ExplorerBalanceUnit.Standard) },
            { "TUBE", new BlockExplorer("https://tubeq.chainvibes.com/api/" +
                      "address/[ADDRESS]/balance",
             ExplorerBalanceUnit.Standard) },
            { "ATB", new BlockExplorer("https://atbbl.outerorbit.info/getbalance" +
                      "?address=[ADDRESS]",
             ExplorerBalanceUnit.Standard) },
            { "HELL", new BlockExplorer("https://hq.chainvibes.com/api" +
                      "/address/[ADDRESS]/balance",
             ExplorerBalanceUnit.E27) },
            { "STAK", new BlockExplorer("https://stakq.chainvibes.com" +
                      "/api/address/[ADDRESS]/balance",
             ExplorerBalanceUnit.Satoshi) },
            { "CRE", new BlockExplorer("https://creq.chainvibes.com/" +
                      "balance?address=[ADDRESS]",
             ExplorerBalanceUnit.Standard) },
            { "DSB", new BlockExplorer("https://dsbq.chainvibes.com/" +
                      "balance?address=[ADDRESS]",
             ExplorerBalanceUnit.Standard) },
            { "PECO", new BlockExplorer("https://pecobalances.chainvibes.com/" +
                      "api/addr/[ADDRESS]/balance",
             ExplorerBalanceUnit.Standard) },
            { "BITB", new BlockExplorer("https://balance.bitb.dev/balance/" +
                      "[ADDRESS]",
             ExplorerBalanceUnit.Satoshi) },
            { "ECA", new BlockExplorer("https://ecaq.chainvibes.com/api/" +
                      "address/[ADDRESS]/balance",
             ExplorerBalanceUnit.Standard) },
            { "BTX", new BlockExplorer("https://btxq.chainvibes.com/api/" +
                      "address/[ADDRESS]/balance",
             ExplorerBalanceUnit.Standard) },
            { "MGO", new BlockExplorer("https://mgo-balance.mgo-mine.com/" +
                      "api/accounts/balance?account=[ADDRESS]",
             ExplorerBalanceUnit.E18) },
            { "SIB", new BlockExplorer("https://wbb.sibcoin.net/api/" +
                      "getBalance?address=[ADDRESS]",
             ExplorerBalanceUnit.Standard) },
            { "XEN", new BlockExplorer("https://sqr.outerorbit.info/AToA/" +
                      "Accounts?Action=XEN-GetBalance&Address=[ADDRESS]",
             ExplorerBalanceUnit.Standard) },
            { "DMB", new BlockExplorer("https://dmbq.chainvibes.com/api/" +
                      "address/[ADDRESS]/balance",
             ExplorerBalanceUnit.Standard) },
            { "MCN", new BlockExplorer("https://mcnq.chainvibes.com/api/" +
                      "address/[ADDRESS]/balance",
             ExplorerBalanceUnit.Standard) },
            { "TDX", new BlockExplorer("https://tdxq.chainvibes.com/api/" +
                      "address/[ADDRESS]/balance",
             ExplorerBalanceUnit.Satoshi) },
            { "GBC", new BlockExplorer("https://gbcq.chainvibes.com/api/" +
                      "address/[ADDRESS]/balance",
             ExplorerBalanceUnit.Standard) },
            { "RIH", new BlockExplorer("https://rihq.chainvibes.com/api/" +
                      "address/[ADDRESS]/balance",
             ExplorerBalanceUnit.Standard) },
            { "KLR", new BlockExplorer("https://klrblnc.nimdas.com/api/" +
                      "addr/[ADDRESS]/balance",
             ExplorerBalanceUnit.Standard) },
            { "ZEPH", new BlockExplorer("https://zeph-explorer.afrikmine." +
                      "com/api/addr/[ADDRESS]/balance",
             ExplorerBalanceUnit.Standard) },
            { "QRL", new BlockExplorer("https://public.mainnet.qrl.theqrl." +
                      "org/api/balance/Q[ADDRESS]",
             ExplorerBalanceUnit.Standard) },
            { "DLTA", new BlockExplorer("https://deltaq.chainvibes.com/" +
                      "api/address/[ADDRESS]/balance",
             ExplorerBalanceUnit.Standard) },
            { "DWC", new BlockExplorer("https://explorer.deltaworldcoin" +
                      ".net/api/addr/[ADDRESS]/balance",
             ExplorerBalanceUnit.Standard) },
            { "MKD", new BlockExplorer("https://explorer.makedex.com/api/" +
                      "addr/[ADDRESS]/balance",
             ExplorerBalanceUnit.Standard) },
            { "KODE", new BlockExplorer("https://kodeq.chainvibes.com/" +
                      "api/address/[ADDRESS]/balance",
             ExplorerBalanceUnit.E9) },
            { "UNI", new BlockExplorer("https://unicoinq.chainvibes.com/api/" +
                      "address/[ADDRESS]/balance",
             ExplorerBalanceUnit.E9) }
        };

        /// <summary>
        /// Picks a reader only from ordinal, case-sensitive substring tests on explorerUrl, and the
        /// first match wins, so reordering the checks changes which class a URL gets. explorerUrl
        /// must not be null, because Contains is called on it directly.
        /// </summary>
        public static BlockExplorerApiBase
            GetExplorer(string explorerUrl, StringPairList headerList)
        {
            // These three checks come before the rest, so URLs with these query forms (but for
            // /api/balance?address=) never reach the later path-based checks.
            if (explorerUrl.Contains("api/accounts/balance?account="))
            {
                return new DoubleValueApi(explorerUrl);
            }
            else if (explorerUrl.Contains("/balance?address=") && !explorerUrl.Contains("/api/balance?address="))
            {
                return new WeiBalanceApi(explorerUrl);
            }
            else if (explorerUrl.Contains("/getbalance?address="))
            {
                return new FirstEntryBalanceApi(explorerUrl);
            }

            if (explorerUrl.Contains("/api/address/[ADDRESS]/balance"))
            {
                return new DifferenceBalanceExplorer(explorerUrl.Replace("/api/address/[ADDRESS]/balance", "/"));
            }
            else if (explorerUrl.Contains("/Accounts?Action=" +
                "ListBalance&Address="))
            {
                // This reader looks for an "Amount" key and is given no headers, even when
                // headerList is supplied.
                return new ScrapingBalanceExplorer(explorerUrl, "Amount", null);
            }
            else if (explorerUrl.Contains("/api/balance?address="))
            {
                return new TransactionSumBalanceApi(explorerUrl);
            }
            else if (explorerUrl.Contains(@"/api/addr/[ADDRESS]/balance"))
            {
                return new JsonBalanceExplorer(explorerUrl);
            }
            else if (explorerUrl.Contains("/getBalance?address="))
            {
                return new SummedBalanceApi(explorerUrl);
            }
            else if (explorerUrl.Contains("Action=XEN-" +
                "GetBalance&Address="))
            {
                // XEN lookups read a "Value" key and pass headerList on with the request.
                return new ScrapingBalanceExplorer(explorerUrl, "Value", headerList);
            }
            else if (explorerUrl.Contains("Action=XEN-GetBalance&Address="))
            {
                return new ScrapingBalanceExplorer(explorerUrl, "Amount", headerList);
            }

            // Any URL that matches none of the fragments, such as one ending in
            // "/balance/[ADDRESS]", gets a scraper with a null key, which makes it search for
            // "balance", and headerList is passed on.
            return new ScrapingBalanceExplorer(explorerUrl, null, headerList);
        }

        /// <summary>
        /// Returns the shared table entry, or null for a name that is not in the table; a null name
        /// makes ContainsKey throw.
        /// </summary>
        public static BlockExplorer
            GetExplorerByCoinShortName(string coinShortName)
        {
            if (explorersByCoinShortName.ContainsKey(coinShortName))
            {
                return explorersByCoinShortName[coinShortName];
            }

            return null;
        }

        /// <summary>
        /// The unit comes from the caller rather than from the table, so any URL can be tried with
        /// any scaling. A -1 failure value from the reader passes through GetUnitValue unchanged.
        /// </summary>
        public static double TestExplorer(string explorerUrl,
            string address, ExplorerBalanceUnit unit,
            StringPairList headerList)
        {
            BlockExplorerApiBase apiBase = GetExplorer(explorerUrl, headerList);
            return GetUnitValue(unit, apiBase.GetBalance(address));
        }

        /// <summary>
        /// Only positive balances are scaled. Zero and negatives, such as the readers' -1 failure
        /// value, come back as given, as does a balance in any unit without a branch here.
        /// Examples: Satoshi 150000000 gives 1.5, and E9 3e9 gives 3.
        /// </summary>
        public static double GetUnitValue(
            ExplorerBalanceUnit unit, double balance)
        {
            if (balance > 0 && unit == ExplorerBalanceUnit.Satoshi)
            { return balance * 1e-8; }
            else if (balance > 0 && unit == ExplorerBalanceUnit.E6)
            { return balance * Math.Pow(10, -6); }
            else if (balance > 0 && unit == ExplorerBalanceUnit.E7)
            { return balance * Math.Pow(10, -7); }
            else if (balance > 0 && unit == ExplorerBalanceUnit.E9)
            { return balance * Math.Pow(10, -9); }
            else if (balance > 0 && unit == ExplorerBalanceUnit.E12)
            { return balance * Math.Pow(10, -12); }
            else if (balance > 0 && unit == ExplorerBalanceUnit.E18)
            { return balance * Math.Pow(10, -18); }
            else if (balance > 0 && unit == ExplorerBalanceUnit.E24)
            { return balance * Math.Pow(10, -24); }
            else if (balance > 0 && unit == ExplorerBalanceUnit.E27)
            { return balance * Math.Pow(10, -27); }
            return balance;
        }
    }
}
