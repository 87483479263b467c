/*
 * Finds a balance in two steps. First, the explorer URL lists entries whose integer "value" fields
 * are collected. If there are any, the wallet address is posted to a second, fixed balance
 * endpoint, and every "result" number under each top-level "txs" is added to or subtracted from a
 * decimal total. A recursive FindItem walks the JSON tree to locate those tokens.
 */
using System;
using System.Collections.Generic;

using Newtonsoft.Json.Linq;
using CaldeRia.Infrastructure.Mining.BlockExplorer;
using GARVARO.Infrastructure.Utils;
using GARVARO.Infrastructure.Web;

/// <summary>
/// Provides API access to block explorers listing unspent outputs, summing the transaction results
/// </summary>
sealed class TransactionSumBalanceApi : BlockExplorerApiBase
{
    public TransactionSumBalanceApi(string url) : base(url)
    {
        // nothing to do here
    }

    public override double GetBalance(string walletId)
    {
        var webClient = new WebDownloader(this.GetEffectiveUrl(walletId), null);
        var website = webClient.GetString();
        double returnValue = -1;
        if (!string.IsNullOrEmpty(website))
        {
            try
            {
                JObject jsonData = JObject.Parse(website);
                List<int> balance = new List<int>();
                // A missing "data" key leaves the list empty, and the method then returns 0 rather
                // than -1.
                if (jsonData["data"] != null)
                {
                    foreach (var list_item in jsonData["data"])
                    {
                        // A non-integer "value" throws here, before returnValue is reset, so the
                        // caller gets -1.
                        balance.Add(list_item.Value<int>("value"));
                    }
                }
                returnValue = 0;
                decimal total = 0;

                if (balance.Count > 0)
                {
                    // The format string uses only argument {1}, so the body is
                    // {"addresses":["<walletId>"]}.
                    website = WebHelper.SafePostJson("https://blockchain.info/balance?cors=1", String.Format("{{\"addresses\":[\"{1}\"]}}", String.Join(",", balance), walletId), true);
                    jsonData = JObject.Parse(website);
                    foreach (var item in jsonData)
                    {
                        foreach (var found_item in FindItem((item.Value)["txs"], "result"))
                        {
                            // Results reached through a path containing "balance_change" count as
                            // outflows and reduce the total.
                            if (found_item.Path.Contains("balance_change"))
                            {
                                total -= ((decimal)found_item / 1000000);
                            }
                            else
                            {
                                total += ((decimal)found_item / 1000000);
                            }
                        }
                    }
                    // Combined with the earlier division by 10^6, a raw result of 10^24 gives 1.0.
                    returnValue = Convert.ToDouble((total / 1000000m) / 1000000m / 1000000m);
                }
            }
            catch (Exception)
            {
            }
        }
        return returnValue;
    }

    /// <summary>
    /// This returns an empty list when root is null, for example when a reply has no "txs" key.
    /// </summary>
    private List<JToken> FindItem(JToken root, string name)
    {
        List<JToken> list = new List<JToken>();
        if (root != null)
        {
            FindItem(root, name, list);
        }
        return list;
    }

    /// <summary>
    /// This is a depth-first search that collects every property named name at any depth, including
    /// matches nested inside an earlier match's value. Scalars end the recursion.
    /// </summary>
    private void FindItem(JToken root, string name, List<JToken> list)
    {
        if (root.Type == JTokenType.Object)
        {
            foreach (JProperty child in root.Children<JProperty>())
            {
                if (child.Name == name)
                {
                    list.Add(child.Value);
                }
                FindItem(child.Value, name, list);
            }
        }
        else if (root.Type == JTokenType.Array)
        {
            foreach (JToken child in root.Children())
            {
                FindItem(child, name, list);
            }
        }
    }
}
