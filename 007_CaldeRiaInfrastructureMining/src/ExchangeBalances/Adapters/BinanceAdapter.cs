/*
 * Turns an exchange balance response into BalanceEntry items. GetBalance fetches raw text through
 * a SignedApiClient built from the key and secret, then ParseApi reads each element of the JSON
 * balances array into an asset name and its free amount.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using GARVARO.Infrastructure;

namespace CaldeRia.Infrastructure.Mining.ExchangeBalances.Adapters
{
    public class BinanceAdapter : ExchangeBalanceAdapterBase
    {
        public BinanceAdapter() : base(ExchangeProviderType.Binance, null)
        {

        }

        public override string PermissionInstructions => "Exchange must support \"Enable Reading\" system permission. <br/>Example API key and secret below.<br/>YOUR_API_KEY<br/><br/>https://www.binance.com/en/support/articles/360002502072-How-to-create-API";

        public override List<BalanceEntry> GetBalance(string apiKey, string apiSecret)
        {
            SignedApiClient binanceApi = new SignedApiClient(apiKey, apiSecret);
            string apiData = binanceApi.GetRawData();
            return ParseApi(apiData);
        }

        public override List<BalanceEntry> ParseApi(string apiData)
        {
            Logger.LogMessage("BinanceAdapter.ParseApi: " + apiData);

            List<BalanceEntry> result = new List<BalanceEntry>();
            // Null or empty text gives an empty list without parsing.
            if (string.IsNullOrEmpty(apiData))
            {
                return result;
            }

            BalanceEntry currentEntry;
            // Text that is not a JSON object makes JObject.Parse throw, and nothing here catches
            // the exception.
            dynamic jsonData = JObject.Parse(apiData);
            // A response without a balances member yields an empty list.
            if (jsonData?.balances != null)
            {
                foreach (dynamic tokenKind in (JArray)jsonData.balances)
                {
                    currentEntry = new BalanceEntry();
                    currentEntry.CoinShortName = tokenKind.asset;
                    // Only the free field is read, and the other fields of each element are
                    // ignored.
                    currentEntry.Balance = tokenKind.free;
                    result.Add(currentEntry);
                }
            }

            return result;
        }
    }
}
