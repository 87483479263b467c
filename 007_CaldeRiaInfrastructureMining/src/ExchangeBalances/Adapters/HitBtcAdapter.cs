/*
 * Reads HitBTC balances: GetBalance sends key and secret as an HTTP Basic Authorization header to
 * a fixed balances URL, and ParseApi sums each currency's available and reserved amounts into one
 * BalanceEntry.
 */
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using GARVARO.Infrastructure.Utils;
using GARVARO.Infrastructure.Crypto;
using CaldeRia.Infrastructure.Components.ConnectionAbstraction;
using System.Net;

namespace CaldeRia.Infrastructure.Mining.ExchangeBalances.Adapters
{
    public class HitBtcAdapter : ExchangeBalanceAdapterBase
    {
        public HitBtcAdapter():base(ExchangeProviderType.HitBtc){}

        public override string PermissionInstructions
        {
            get { return Localization.LabelsMessages.KEY_AUTHENTICATION_INSTRUCTIONS_HITBTC; }
        }

        public override List<BalanceEntry> GetBalance(string apiKey, string apiSecret)
        {
            string data;
            using (var httpClient = ConnectionAbstractionFactory.CreateWebFull(0, true, false))
            {
                httpClient.Headers.Add(HttpRequestHeader.Authorization, NetHelper.GetHttpBasicAuthValue(apiKey,apiSecret));
                data = httpClient.DownloadString(AppConstants.AppInfo.HITBTC_API_URL_BALANCES);
            }
            
            //process data
            return ParseApi(data);
        }



        public override List<BalanceEntry> ParseApi(string apiData)
        {
            List<BalanceEntry> balances = new List<BalanceEntry>();
            // The response must be a top-level JSON array whose elements carry available, reserved
            // and currency fields.
            dynamic json = JArray.Parse(apiData);
            foreach (var info in json)
            {
                double avilableCoins = info.available;
                double reservedCoins = info.reserved;
                string shortCoinName = info.currency;

                
                var entry = new BalanceEntry();
                entry.CoinShortName = shortCoinName;
                // Reserved funds count toward the total, so available 1.5 and reserved 0.25 give a
                // balance of 1.75. The currency code is kept as sent, without upper-casing.
                entry.Balance = avilableCoins + reservedCoins;

                balances.Add(entry);
            }

            return balances;
        }
    }
}
