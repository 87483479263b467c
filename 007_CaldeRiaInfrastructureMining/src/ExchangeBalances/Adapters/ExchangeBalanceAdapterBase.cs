/*
 * Defines the shared contract for exchange balance readers: each derived adapter fixes its
 * provider type and an optional coin-name map in the constructor, fetches balances with GetBalance
 * and turns raw API text into BalanceEntry lists with ParseApi.
 */
using CaldeRia.Infrastructure.Components.ConnectionAbstraction;
using GARVARO.Infrastructure.Crypto;
using GARVARO.Infrastructure.Utils;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
namespace CaldeRia.Infrastructure.Mining.ExchangeBalances.Adapters
{
    public abstract class ExchangeBalanceAdapterBase
    {
        private ExchangeProviderType _providerType;
        public ExchangeProviderType ProviderType
        {
            get { return _providerType; }
        }

        private Dictionary<string, string> _coinMapping;

        /// <summary>
        /// The coin map may be null, in which case GetCoinShortName returns every name unchanged.
        /// </summary>
        public ExchangeBalanceAdapterBase(ExchangeProviderType providerType, Dictionary<string,string> coinMapping = null)
        {
            this._providerType = providerType;
            this._coinMapping = coinMapping;
        }


        public virtual string PermissionInstructions
        {
            get { return null; }
        }
        
        public virtual bool RequiresApiSecret
        {
            get { return true; }
        }

        public abstract List<BalanceEntry> GetBalance(string apiKey, string apiSecret);
        
        public abstract List<BalanceEntry> ParseApi(string apiData);

        /// <summary>
        /// Looks a name up in the constructor's map: with a map holding A to B, A yields B, and any
        /// unmapped name is returned as passed.
        /// </summary>
        protected string GetCoinShortName(string coin)
        {
            if (_coinMapping!=null && _coinMapping.ContainsKey(coin))
            {
                return _coinMapping[coin];
            }

            return coin;
        }
    }
}
