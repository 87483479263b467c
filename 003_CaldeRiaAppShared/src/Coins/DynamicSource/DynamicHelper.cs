/*
 * Looks up a coin by short name in the coin store from ObjectContainer and returns the BTC value
 * of one unit of it, or 0 when no coin matches.
 */
using CaldeRia.Infrastructure.Components.Currency;
using CaldeRia.Infrastructure.Mining.Currency;
using CaldeRia.ScriptInterface.DynamicSource;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using GARVARO.Infrastructure;
using GARVARO.Infrastructure.Utils;
using System.Net.Cache;
using System.Net.Http;
using System.Net.Http.Headers;

namespace CaldeRia.App.Shared.Coins.DynamicSource
{
    public class DynamicHelper : IDynamicHelper
    {
        /// <summary>
        /// Static, so every DynamicHelper instance shares this one calculator.
        /// </summary>
        static CoinCalculator coinCalculator = new CoinCalculator(false);

        public double ExchangeFrom(string shortName)
        {
            var coin = ObjectContainer.Get<Infrastructure.Components.Currency.ICoinStore>().GetAnyCoinByName(shortName);
            if (coin == null)
                return 0;
            return coinCalculator.ConvertCoinValueToBtc(coin, 1);
        }
    }
}
