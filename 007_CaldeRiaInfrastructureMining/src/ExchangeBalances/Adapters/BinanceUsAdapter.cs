/*
 * Fetches account balances from the Binance.US REST API. The public GetBalance supplies the base
 * URL to a private overload, which signs a timestamp with the secret and sends a GET with the key
 * in a header. The raw JSON goes to ParseApi, which turns each balances element into one
 * BalanceEntry.
 */
using System;
using System.Collections.Generic;
using GARVARO.Infrastructure;
using GARVARO.Infrastructure.Crypto;
using GARVARO.Infrastructure.Utils;
using CaldeRia.Infrastructure.Components.ConnectionAbstraction;
using Newtonsoft.Json.Linq;
using CaldeRia.Infrastructure.Components.ConnectionAbstraction.Web;

namespace CaldeRia.Infrastructure.Mining.ExchangeBalances.Adapters
{
    public class BinanceUsAdapter : ExchangeBalanceAdapterBase
    {

        #region "Constructors"

        public BinanceUsAdapter() : base(ExchangeProviderType.BinanceUs, null)
        {
        }

        #endregion



        #region "Overrides"

        /// <summary>
        /// 获取权限开启说明
        /// </summary>
        public override string PermissionInstructions
        {
            get { return "Needs \"Can Read\" permission"; }
        }

        public override List<BalanceEntry> GetBalance(string apiKey, string apiSecret)
        {
            return GetBalance(apiKey, apiSecret, "https://api.binance.us");
        }

        private List<BalanceEntry> GetBalance(string apiKey, string apiSecret, string apiUrl)
        {
            // Helper's Unix timestamp is multiplied by 1000. The same string is used in both the
            // signed text and the URL, so it is computed only once.
            string postData = (Helper.ConvertToUnixTimestamp(DateTime.UtcNow) * 1000).ToString();

            //specific order for signature
            string signature = HmacHelper.HashSHA256("timestamp=" + postData, apiSecret);


            using IWebClientFull wc = ConnectionAbstractionFactory.CreateWebFull();
            wc.Headers.Add("X-MBX-APIKEY", apiKey);
            wc.Headers.Add("User-Agent", Statics.USER_AGENT);

            // The signed text is exactly the query before signature, timestamp=value. Any added
            // parameter must go into both strings in the same order.
            string res = wc.DownloadString(apiUrl + "/api/v3/account?timestamp=" + postData + "&signature=" + signature);

            return ParseApi(res);
        }

        public override List<BalanceEntry> ParseApi(string apiData)
        {
            var ret = new List<BalanceEntry>();

            dynamic data = JObject.Parse(apiData);
            Logger.LogMessage("Balances received:" + apiData);

            foreach (dynamic item in data.balances as JArray)
            {
                // Only the free amount is kept, and any other amount in the element is ignored.
                // For example, {asset:"BTC", free:"0.5"} becomes an entry of BTC with 0.5.
                var balance = new BalanceEntry
                {
                    CoinShortName = (string)item.asset,
                    Balance = (double)item.free
                };

                ret.Add(balance);
            }

            return ret;
        }
        #endregion
    }
}
