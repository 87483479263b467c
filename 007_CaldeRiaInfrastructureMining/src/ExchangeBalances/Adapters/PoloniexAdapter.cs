/*
 * Fetches complete balances from Poloniex's trading API by posting a signed command and converting
 * the JSON reply into BalanceEntry items. GetBalance puts the command and a seconds-based nonce in
 * the form body and signs that exact body with HMAC-SHA512 under the secret. It sends the key and
 * signature as headers and passes the decoded reply to ParseApi. Coin names are used as returned,
 * since no mapping is given to the base.
 */
using CaldeRia.Infrastructure.Components.ConnectionAbstraction;
using Newtonsoft.Json.Linq;
using GARVARO.Infrastructure.Crypto;
using GARVARO.Infrastructure.Utils;
using System;
using System.Collections.Generic;
using System.Text;

namespace CaldeRia.Infrastructure.Mining.ExchangeBalances.Adapters
{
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
            // The seconds timestamp is sent as the nonce parameter at the end of
            // the post body.
            string nonce = Helper.ConvertToUnixTimestamp(DateTime.UtcNow).ToString();
            string post = @"command=returnCompleteBalances&nonce=" + nonce;

            // The signature covers the body exactly as posted, so any change to post after this
            // line would make the two disagree.
            var sign = HmacHelper.HashSHA512(post, apiSecret);

            using var web = ConnectionAbstractionFactory.CreateWebFull();
            web.Headers.Add("key", apiKey);
            web.Headers.Add("Referer", "");
            web.Headers.Add("Sign", sign);


            // UploadData posts the UTF-8 body bytes, and the reply bytes are decoded back to text
            // with the same encoding.
            var rawData = web.UploadData("https://poloniex.com/tradingApi", Encoding.UTF8.GetBytes(post));
            var result = Encoding.UTF8.GetString(rawData);
            return ParseApi(result);
        }

        public override List<BalanceEntry> ParseApi(string apiData)
        {

            var entries = new List<BalanceEntry>();
            dynamic json = JObject.Parse(apiData);
            // Every top-level property of the reply is taken as a coin; an object value gives its
            // available amount, otherwise the value must convert to double.
            foreach (var entryExchangeToken in json)
            {
                BalanceEntry be = new BalanceEntry();
                be.CoinShortName = entryExchangeToken.Name;
                // For example, {"BTC":{"available":0.5}} gives BTC with 0.5, and {"LTC":2} gives
                // LTC with 2.
                be.Balance = entryExchangeToken.Value is JObject
                    ? (double)entryExchangeToken.Value["available"]
                    : (double)entryExchangeToken.Value;
                entries.Add(be);
            }
            return entries;
        }
    }
}
