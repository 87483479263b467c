/*
 * Requests account balances from KuCoin with a signed GET and hands the raw reply to ParseApi,
 * which parses it as a JSON object. GetBalance uses a millisecond Unix timestamp as the nonce and
 * signs the nonce, path and query with HMAC-SHA256 under the secret. It sends the key, the nonce,
 * the signature and a second HMAC over the query alone as headers. No coin mapping is given to the
 * base and no permission text is offered.
 */
using GARVARO.Infrastructure.Crypto;
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using CaldeRia.Infrastructure.Components.ConnectionAbstraction;
using GARVARO.Infrastructure.Utils;

namespace CaldeRia.Infrastructure.Mining.ExchangeBalances.Adapters
{
    public class KuCoinAdapter : ExchangeBalanceAdapterBase
    {
        public KuCoinAdapter()
            : base(ExchangeProviderType.KuCoin, null)
        {

        }

        public override string PermissionInstructions
        {
            get
            {
                return null;
            }
        }



        public override List<BalanceEntry> GetBalance(string apiKey, string apiSecret)
        {
            string post = "access_key=";
            // Multiplying seconds by 1000 gives milliseconds, so a timestamp of 5 seconds becomes
            // "5000".
            string nonce = (GARVARO.Infrastructure.Utils.Helper.ConvertToUnixTimestamp(DateTime.UtcNow) * 1000).ToString();
            string requestData = @"/v1/account/balances?";


            var queryString = requestData + post;
            // The signed text repeats the path literal instead of using requestData, so both must
            // change together to stay in step with the URL that is sent.
            var signature = HmacHelper.HashSHA256Base64(nonce + "/v1/account/balances?" + post, apiSecret);
            var signature2 = HmacHelper.HashSHA256Base64(post, apiSecret);

            string result;
            using (var web = ConnectionAbstractionFactory.CreateWebFull())
            {
                web.Headers.Add("KC-API-SIGNATURE", signature);
                web.Headers.Add("KC-API-NONCE", nonce);
                web.Headers.Add("KC-API-KEY", apiKey);
                web.Headers.Add("KC-API-RECV-WINDOW", signature2);
                web.Headers.Add("User-Agent", Consts.UserAgent);

                // The query string is the signed path, sent to the exchange's API host.
                result = web.DownloadString("https://api.kucoin.com" + queryString);
            }
            return ParseApi(result);
        }

        public override List<BalanceEntry> ParseApi(string apiData)
        {

            var entries = new List<BalanceEntry>();
            dynamic json = JObject.Parse(apiData);
            return entries;
        }
    }
}
