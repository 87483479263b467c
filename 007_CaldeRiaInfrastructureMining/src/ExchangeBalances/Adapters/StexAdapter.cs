/*
 * Reads balances from Stex using only the API key as a token, then maps the reply's currencies
 * array into BalanceEntry items. GetBalance sends the key in an Authorization header and passes
 * the reply text to ParseApi. No secret or mapping is used, so RequiresApiSecret reports false.
 */
using CaldeRia.Infrastructure.Components.ConnectionAbstraction;
using Newtonsoft.Json.Linq;
using GARVARO.Infrastructure.Crypto;
using GARVARO.Infrastructure.Utils;
using System.Collections.Generic;
using System.Net;

namespace CaldeRia.Infrastructure.Mining.ExchangeBalances.Adapters
{
    public class StexAdapter : ExchangeBalanceAdapterBase
    {
        public StexAdapter()
            : base(ExchangeProviderType.Stex, null)
        {

        }

        public override string PermissionInstructions
        {
            get
            {
                return Texts.ExchangeInfo.Adapter.PrivateReadFundsPerm;
            }
        }

        public override bool RequiresApiSecret
        {
            get
            {
                return false;
            }
        }



        public override List<BalanceEntry> GetBalance(string apiKey, string apiSecret)
        {
            using var web = ConnectionAbstractionFactory.CreateWebFull();
            // The scheme word and a single space come before the key, so the header reads "Mtokn"
            // followed by the raw key.
            string authHeader = @"Mtokn " + apiKey;
            web.Headers.Add(HttpRequestHeader.Authorization, authHeader);
            string apiData = web.DownloadString("https://app.stex.com/api2/ticker");
            return ParseApi(apiData);
        }

        public override List<BalanceEntry> ParseApi(string apiData)
        {
            var entries = new List<BalanceEntry>();
            dynamic json = JObject.Parse(apiData);

            // The as-cast yields null when currencies is missing or is not an array, and the
            // foreach then throws. Each item's code and live_balance are read as they come.
            foreach (dynamic item in json.currencies as JArray)
            {
                BalanceEntry be = new BalanceEntry();
                be.CoinShortName = item.code;
                be.Balance = item.live_balance;
                entries.Add(be);
            }


            return entries;
        }
    }
}
