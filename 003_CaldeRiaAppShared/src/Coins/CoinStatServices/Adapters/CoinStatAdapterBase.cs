using System;
using System.Collections.Generic;
using CaldeRia.Infrastructure.Components.Currency;

namespace CaldeRia.App.Shared.Coins.CoinStatServices.Adapters
{
    /// <summary>
    /// Shared part of the coin statistics adapters: the provider's name mappings, the raw responses
    /// kept for troubleshooting and the service data last read with the user's key.
    /// </summary>
    internal abstract class CoinStatAdapterBase
    {
        private readonly object _lock = new object();
        private Dictionary<string, string> _mappings = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private readonly List<string> _lastResponses = new List<string>();
        private string _serviceData;
        private DateTime _lastServiceUpdate = DateTime.UtcNow;

        protected Dictionary<string, string> ExchangeNameMap { get; }

        protected CoinStatAdapterBase(Dictionary<string, string> exchangeNameMap)
        {
            ExchangeNameMap = exchangeNameMap;
        }

        public virtual bool SupportsCalcUrl()
        {
            return false;
        }

        public virtual string GetCalcUrl(CoinStats stats, double hashrate, double power, double electricityPriceUsd)
        {
            return null;
        }

        public List<string> GetLastApiResponse()
        {
            lock (_lock)
                return new List<string>(_lastResponses);
        }

        protected void LoadMappings(Dictionary<string, string> mappings)
        {
            _mappings = new Dictionary<string, string>(mappings ?? new Dictionary<string, string>(), StringComparer.OrdinalIgnoreCase);
        }

        protected void UpdateLookup(Dictionary<string, string> mappings)
        {
            LoadMappings(mappings);
        }

        /// <summary> The provider's name under the name used here, or the name itself. </summary>
        protected string MapCoinName(string name)
        {
            if (name != null && _mappings.TryGetValue(name, out string mapped))
                return mapped;
            return name;
        }

        protected string GetCoinSymbol(string symbol)
        {
            return MapCoinName(symbol);
        }

        /// <summary> The provider's algorithm name under the name used here. </summary>
        protected string bur(string rawAlgorithm)
        {
            return MapCoinName(rawAlgorithm);
        }

        /// <summary> Keeps a raw response in its slot for GetLastApiResponse. </summary>
        protected void WriteToFile(int slot, string response)
        {
            lock (_lock)
            {
                while (_lastResponses.Count <= slot)
                    _lastResponses.Add(null);
                _lastResponses[slot] = response;
            }
        }

        protected void extractSpecialCommunication(int slot, string response)
        {
            WriteToFile(slot, response);
        }

        protected void updateServiceData(string response, string key)
        {
            _serviceData = response;
            _lastServiceUpdate = DateTime.UtcNow;
        }

        protected string GetServiceData(string key)
        {
            return _serviceData;
        }

        /// <summary> True when the service data was last updated more than the given seconds ago. </summary>
        protected bool IsTimedOut(int seconds)
        {
            return (DateTime.UtcNow - _lastServiceUpdate).TotalSeconds > seconds;
        }
    }
}
