/*
 * Fetches wallet balances from the Bitfinex v1 API and merges them per coin. GetBalance builds a
 * JSON payload holding the request path and a nonce, Base64-encodes it and signs the Base64 text
 * with HMAC-SHA384. The key, payload and signature go into headers, and the same JSON is POSTed as
 * the body. ParseApi sums the amounts from all wallet entries of the same coin into one
 * BalanceEntry. Before summing, each currency code is passed through GetCoinShortName, which uses
 * the name map given to the base constructor.
 */
using System;
using System.Collections.Generic;
using System.Text;
using GARVARO.Infrastructure.Utils;
using CaldeRia.Infrastructure.Components.ConnectionAbstraction;
using CaldeRia.Infrastructure.Components.ConnectionAbstraction.Web;
using Newtonsoft.Json.Linq;
using GARVARO.Infrastructure.Crypto;

namespace CaldeRia.Infrastructure.Mining.ExchangeBalances.Adapters
{
    public class BitfinexAdapter : ExchangeBalanceAdapterBase
    {

        #region "Constructors"

        public BitfinexAdapter() : base(ExchangeProviderType.Bitfinex, bitFinexToStandardCurrencyName)
        {

        }
        #endregion


        #region "Variables"

        /// <summary>
        /// Maps currency codes from this exchange to the names used elsewhere. Codes without an
        /// entry here are passed on to the base class unchanged.
        /// </summary>
        private static Dictionary<string, string>
          bitFinexToStandardCurrencyName = new Dictionary<string, string>()
          {
                {"IOT", "MIOTA"}
          };

        #endregion

        #region "Overrides"

        /// <summary>
        /// 获取权限开启说明
        /// </summary>
        public override string PermissionInstructions
        {
            get { return "Needs \"Get Wallet Balances\" permission"; }
        }

        public override List<BalanceEntry> GetBalance(string apiKey, string apiSecret)
        {
            string postData = (Helper.ConvertToUnixTimestamp(DateTime.UtcNow)).ToString();
            string endpoint = "/v1/balances";

            // The request field repeats the endpoint path, and the nonce is the unscaled timestamp
            // string. The Base64 header and the POST body are both made from this exact text.
            string concatDataToHash = @"{""request"": ""/v1/balances"",""nonce"": """ + postData + @""",""options"": {}}";

            var payloadAsBase64 =
                Convert.ToBase64String(Encoding.UTF8.GetBytes(concatDataToHash));

            //variables to sign must go in the described order hereby:https://docs.bitfinex.com/reference#rest-auth-wallet-balances
            var signature = HmacHelper.HashSHA384(payloadAsBase64, apiSecret);


            using IWebClientFull wc = ConnectionAbstractionFactory.CreateWebFull();
            wc.Headers.Add("X-BFX-APIKEY", apiKey);
            wc.Headers.Add("X-BFX-PAYLOAD", payloadAsBase64);
            wc.Headers.Add("X-BFX-SIGNATURE", signature);
            //bitfinex requires User Agent Code
            wc.Headers.Add("User-Agent", Statics.USER_AGENT);

            // The response bytes are decoded as UTF-8 and then parsed as a top-level JSON array.
            byte[] uploadDataResult = wc.UploadData("https://api.bitfinex.com" + endpoint, Encoding.UTF8.GetBytes(concatDataToHash));

            string stringResponse = Encoding.UTF8.GetString(uploadDataResult);

            return ParseApi(stringResponse);
        }

        public override List<BalanceEntry> ParseApi(string apiData)
        {
            var ret = new List<BalanceEntry>();
            //type differentiates between "trading", "deposit" and "exchange"
            foreach (var item in JArray.Parse(apiData))
            {
                string coin = (string)item["currency"];

                coin = GetCoinShortName(coin);

                double amount = (double)item["amount"];

                // Entries are matched by the mapped name, so a coin held in several wallet types
                // gives one entry. For example, an exchange btc of 1.0 plus a deposit btc of 0.5
                // gives a single entry of 1.5.
                var existingBalance = ret.Find((b) => b.CoinShortName == coin);

                if (existingBalance == null)
                {
                    existingBalance = new BalanceEntry() { CoinShortName = coin };
                    ret.Add(existingBalance);
                }

                existingBalance.Balance += amount;
            }

            return ret;
        }
        #endregion
    }
}
