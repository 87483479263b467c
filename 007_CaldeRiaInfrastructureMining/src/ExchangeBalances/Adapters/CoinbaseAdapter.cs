/*
 * Fetches an account's per-currency balances from the Coinbase v2 REST API using an API key and
 * secret. GetBalance walks the paginated account list and calls GetBalances once per page.
 * GetBalances reads the server time, signs the request with it, sends the signed GET and reads the
 * next-page cursor. It then hands the response body to ParseApi, which turns each entry of the
 * data array into a BalanceEntry.
 */
using CaldeRia.Infrastructure.Components.ConnectionAbstraction;
using CaldeRia.Infrastructure.Components.ConnectionAbstraction.Web;
using CaldeRia.Infrastructure.Contracts.Miner;
using Newtonsoft.Json.Linq;
using GARVARO.Infrastructure.Crypto;
using System.Collections.Generic;

namespace CaldeRia.Infrastructure.Mining.ExchangeBalances.Adapters
{
    public class CoinbaseAdapter
        : ExchangeBalanceAdapterBase
    {
        public CoinbaseAdapter()
            : base(ExchangeProviderType.Coinbase)
        {
        }

        public override string PermissionInstructions => @"Login to your Coinbase.com account and create an API Key from the settings page (wallet view, settings at top right, API tab). Then select the 'wallet:accounts:read' permission (shows Balance on dashboard)";

        public override List<BalanceEntry> GetBalance(string apiKey, string apiSecret)
        {
            List<BalanceEntry> balances = new List<BalanceEntry>();

            // do a maximum of 10 paginated account list requests to avoid potentially infinite loop
            string pageId = @"1";
            // pageId starts at "1" and is then replaced by the cursor returned by the previous
            // response, and each page's entries are appended in order.
            for (int i = 0; i < 10; i++)
            {
                string nextPageId;
                balances.AddRange(GetBalances(pageId, apiKey, apiSecret, out nextPageId));

                // A null or empty cursor ends the loop; otherwise, after ten pages, any remaining
                // pages are not fetched.
                if (string.IsNullOrEmpty(nextPageId))
                {
                    // no more pages
                    break;
                }

                pageId = nextPageId;
            }

            return balances;
        }

        private List<BalanceEntry> GetBalances(string pageId, string apiKey, string apiSecret, out string nextPageId)
        {
            nextPageId = null;
            using (IWebClientBasic publicDataLoader = ConnectionAbstractionFactory.CreateWebBasic(null))
            {
                dynamic webResponse = JObject.Parse(publicDataLoader.DownloadString(@"https://api.coinbase.com/v2/time"));
                // The signed timestamp and the CB-ACCESS-TIMESTAMP header carry this same
                // server-provided epoch value.
                int nonce = webResponse.data.epoch;
                // With epoch 1500000000 and page "1", the signed text is
                // "1500000000GET/v2/accounts?starting_after=1"; it must match the path and query
                // requested below exactly.
                string signingInfo = nonce.ToString() + @"GET/v2/accounts" + $"?starting_after={pageId}";
                string signature = HmacHelper.HashSHA256(signingInfo, apiSecret);

                using IWebClientFull loader = ConnectionAbstractionFactory.CreateWebFull();
                loader.Headers.Add(@"CB-ACCESS-KEY", apiKey); // API key header
                loader.Headers.Add(@"CB-ACCESS-TIMESTAMP", nonce.ToString()); // timestamp header
                loader.Headers.Add(@"CB-ACCESS-SIGN", signature); // signature
                loader.Headers.Add(@"CB-VERSION", @"2017-08-07"); // version header

                string httpResponse = loader.DownloadString($"https://api.coinbase.com/v2/accounts?starting_after={pageId}");

                dynamic json = JObject.Parse(httpResponse);
                // nextPageId stays null when the pagination block or its cursor is absent, which
                // ends the loop in GetBalance.
                if (json.pagination != null && json.pagination.next_starting_after != null)
                {
                    nextPageId = json.pagination.next_starting_after;
                }

                return ParseApi(httpResponse);
            }
        }

        public override List<BalanceEntry> ParseApi(string apiData)
        {
            List<BalanceEntry> results = new List<BalanceEntry>();

            dynamic json = JObject.Parse(apiData);
            foreach (dynamic item in json.data as Newtonsoft.Json.Linq.JArray)
            {
                var balance = new BalanceEntry();

                balance.CoinShortName = item.balance.currency;

                // The dynamic binder converts the JSON amount to the type of Balance.
                balance.Balance = item.balance.amount;
                results.Add(balance);
            }

            return results;
        }
    }
}
