using CaldeRia.Infrastructure.Components.ConnectionAbstraction;
using Newtonsoft.Json.Linq;
using GARVARO.Infrastructure.Crypto;
using GARVARO.Infrastructure.Utils;
using System;
using System.Collections.Generic;
using System.Text;

namespace CaldeRia.Infrastructure.Mining.ExchangeBalances.Adapters
{
    /// <summary>
    /// Poloniex adapter; coin names are used as the exchange returns them, with no mapping.
    /// </summary>
    public class PoloniexAdapter : ExchangeBalanceAdapterBase
    {
        public PoloniexAdapter()
            : base(ExchangeProviderType.Poloniex, null)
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
            // The seconds timestamp is followed by "&command=" so the nonce lands at the end of
            // the post body.
            string nonce = Helper.ConvertToUnixTimestamp(DateTime.UtcNow).ToString() + @"&command=";
            string post = @"command=returnCompleteBalances&" + nonce;

            // The signature covers exactly the post bytes sent below, so post must not change
            // after this line.
            var sign = HmacHelper.HashSHA512(post, apiSecret);

            var web = ConnectionAbstractionFactory.CreateWebFull();
            web.Headers.Add("key", apiKey);
            web.Headers.Add("Referer", "");
            web.Headers.Add("Sign", sign);


            var rawData = web.UploadData("https://poloniex.com/tradingApi", Encoding.UTF8.GetBytes(post));
            var result = Encoding.UTF8.GetString(rawData);
            return ParseApi(result);
        }

        public override List<BalanceEntry> ParseApi(string apiData)
        {

            var entries = new List<BalanceEntry>();
            dynamic json = JObject.Parse(apiData);
            // Every top-level property of the reply is taken as a coin whose value must convert to
            // double; any other property makes the cast throw.
            foreach (var entryExchangeToken in json)
            {
                BalanceEntry be = new BalanceEntry();
                be.CoinShortName = entryExchangeToken.Name;
                be.Balance = (double)entryExchangeToken.Value;
                entries.Add(be);
            }
            return entries;
        }
    }
}
