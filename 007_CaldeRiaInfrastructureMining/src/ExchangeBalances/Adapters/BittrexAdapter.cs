/*
 * Fetches balances from the Bittrex v1.1 API with one signed GET request. The request URL carries
 * the key and a nonce, and the whole URL is signed with HMAC-SHA512 and sent in the apisign
 * header. ParseApi turns each element of the result array into one BalanceEntry. Unlike the other
 * adapters, this one adds no User-Agent header.
 */
using System;
using System.Collections.Generic;
using GARVARO.Infrastructure.Crypto;
using GARVARO.Infrastructure.Utils;
using CaldeRia.Infrastructure.Components.ConnectionAbstraction;
using CaldeRia.Infrastructure.Components.ConnectionAbstraction.Web;
using Newtonsoft.Json.Linq;

namespace CaldeRia.Infrastructure.Mining.ExchangeBalances.Adapters
{
    public class BittrexAdapter : ExchangeBalanceAdapterBase
    {

        #region "Constructors"

        public BittrexAdapter() : base(ExchangeProviderType.Bittrex, null)
        {
    
        }
        #endregion




        #region "Overrides"

        /// <summary>
        /// 获取权限开启说明
        /// </summary>
        public override string PermissionInstructions
        {
            //default, no need for permission description
            get { return null; }
        }


        public override List<BalanceEntry> GetBalance(string apiKey, string apiSecret)
        {
            // The nonce is Helper's Unix timestamp multiplied by 1000.
            string postData = ((Helper.ConvertToUnixTimestamp(DateTime.UtcNow)) * (long)1000).ToString();
            string method = "https://bittrex.com/api/v1.1/account/getbalances?apikey=" + apiKey + "&nonce=" + postData;
            // The signed text is the full URL, including the apikey and nonce, and the hex digest
            // is upper-cased. Changing the URL in any way changes the signature.
            string signature = HmacHelper.HashSHA512(method, apiSecret).ToUpper();

            using IWebClientFull wc = ConnectionAbstractionFactory.CreateWebFull();
            wc.Headers.Add("apisign", signature);

            string res = wc.DownloadString(method);

            return ParseApi(res);


        }

        public override List<BalanceEntry> ParseApi(string apiData)
        {
            var ret = new List<BalanceEntry>();

            dynamic data = JObject.Parse(apiData);

            // Each element's Currency and Balance fields are copied as they are. Duplicate
            // currencies are not merged, and names are not mapped.
            foreach (dynamic item in data.result as JArray)
            {
                var balance = new BalanceEntry
                {
                    CoinShortName = (string)item.Currency,
                    Balance = (double)item.Balance
                };

                ret.Add(balance);
            }

            return ret;
        }
        #endregion
    }
}
