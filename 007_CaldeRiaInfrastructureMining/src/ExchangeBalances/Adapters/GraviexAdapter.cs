/*
 * Reads account balances from Graviex's v2 REST API. GetBalance builds a query string, signs it,
 * downloads the JSON and hands it to ParseApi, which makes one BalanceEntry per account with an
 * upper-cased coin code.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using GARVARO.Infrastructure.Utils;
using GARVARO.Infrastructure.Crypto;
using CaldeRia.Infrastructure.Components.ConnectionAbstraction;


namespace CaldeRia.Infrastructure.Mining.ExchangeBalances.Adapters
{
    public class GraviexAdapter : ExchangeBalanceAdapterBase
    {
        public GraviexAdapter() : base(ExchangeProviderType.Graviex) { }

        public override string PermissionInstructions
        {
            get { return null; }
        }

            public override List<BalanceEntry> GetBalance(string apiKey, string apiSecret)
        {
            string nonce = (Helper.ConvertToUnixTimestamp(DateTime.UtcNow) * 1000).ToString();
            string method = "account/balance";
            string qs = "access_key=" + apiKey + "&tonce=" + nonce;
            string url = "https://graviex.net" + "/api/v2/" + method + "?" + qs;

            // Signs GET|/api/v2/account/balance|qs with the secret, so the signed text must use
            // the same path and query string as the request URL.
            string signed = HmacHelper.HashSHA256("GET|/api/v2/" + method + "|" + qs, apiSecret);

            string balanceData = null;
            CaldeRia.Infrastructure.Components.ConnectionAbstraction.Web.IWebClientBasic httpClient = null;

            // The finally block disposes the client even when the download throws, and the
            // exception still reaches the caller.
            try
            {
                httpClient = ConnectionAbstractionFactory.CreateWebBasic(null);
                balanceData = httpClient.DownloadString(url + "&signature=" + signed);
            }
            finally
            {
                if (httpClient != null)
                    httpClient.Dispose();
            }

            //process data
            return ParseApi(balanceData);
        }

        public override List<BalanceEntry> ParseApi(string apiData)
        {
            List<BalanceEntry> balances = new List<BalanceEntry>();

            dynamic json = JObject.Parse(apiData);
            // Expects a top-level object whose accounts array holds one object per currency, each
            // with currency and balance fields.
            foreach (dynamic info in json.accounts as JArray)
            {
                string shortCoinname = info.currency;
                
                var entry = new BalanceEntry();
                entry.CoinShortName = shortCoinname.ToUpper();
                entry.Balance = info.balance;

                balances.Add(entry);
            }

            return balances;
        }
    }
}
