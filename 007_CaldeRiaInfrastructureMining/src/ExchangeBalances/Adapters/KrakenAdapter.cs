/*
 * Reads account balances from Kraken's private Balance endpoint and turns the JSON reply into
 * BalanceEntry items. GetBalance builds a nonce from the local clock ticks and signs the request
 * path plus a SHA-256 digest of nonce and body with HMAC-SHA512 under the Base64-decoded secret.
 * It posts the body and passes the reply text to ParseApi. ParseApi walks the result object and
 * renames each asset code through the base class, using the Mapping table given to the base
 * constructor.
 */
using CaldeRia.Infrastructure.Components.ConnectionAbstraction;
using Newtonsoft.Json.Linq;
using GARVARO.Infrastructure.Crypto;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace CaldeRia.Infrastructure.Mining.ExchangeBalances.Adapters
{
    public class KrakenAdapter : ExchangeBalanceAdapterBase
    {
        public KrakenAdapter()
            : base(ExchangeProviderType.Kraken, Mapping)
        {

        }

        public override string PermissionInstructions
        {
            get
            {
                return Texts.ExchangeInfo.Adapter.PrivateReadFundsPermEtc;
            }
        }



        public override List<BalanceEntry> GetBalance(string apiKey, string apiSecret)
        {
            // Ticks give the nonce, and the same value goes into both the body and the hashed
            // text.
            long ticks = DateTime.Now.Ticks;
            string post = "nonce=" + ticks.ToString();

            // Adding the zero char to the long is numeric addition, so the hashed text is the
            // ticks digits followed by the body. For example, ticks 123 gives "123nonce=123".
            var hash256bytes = ChecksumProvider.GetSHA256Bytes((ticks + Convert.ToChar(0)).ToString() + post);

            // The HMAC key is the secret decoded from Base64, so a secret that is not valid Base64
            // throws FormatException here, before any request is sent.
            var hmacSHA512Bytes = HmacHelper.HashSHA512(Encoding.UTF8.GetBytes(@"/0/private/Balance").Concat(hash256bytes).ToArray(), Convert.FromBase64String(apiSecret));
            var sign = Convert.ToBase64String(hmacSHA512Bytes);

            using var web = ConnectionAbstractionFactory.CreateWebFull();
            web.Headers.Add("API-Key", apiKey);
            web.Headers.Add("API-Sign", sign);
            web.Headers.Add("Referer", "");

            var rawData = web.UploadData("https://api.kraken.com/0/private/Balance", Encoding.UTF8.GetBytes(post));
            var result = Encoding.UTF8.GetString(rawData);
            return ParseApi(result);
        }

        public override List<BalanceEntry> ParseApi(string apiData)
        {

            var entries = new List<BalanceEntry>();
            dynamic json = JObject.Parse(apiData);
            // A reply without a result member yields an empty list rather than an error.
            if (json.result != null)
            {
                foreach (var entryExchangeToken in json.result)
                {
                    string exchangeToken = entryExchangeToken.Name;
                    BalanceEntry be = new BalanceEntry();
                    be.CoinShortName = GetCoinShortName(exchangeToken);
                    be.Balance = (double)entryExchangeToken.Value;
                    entries.Add(be);
                }

            }
            return entries;
        }





        /// <summary>
        /// Being static, this table is initialized before the constructor passes it to the base.
        /// </summary>
        private static Dictionary<string, string> Mapping = new Dictionary<string, string>()
        {
            {"XXBT","BTC"},
            {"XETH","ETH"},
            {"XLTC","LTC"},
            {"SCP","SCC"},
            {"XZEC","ZEC"},
            {"XXRP","XRP"}

        };
    }
}
