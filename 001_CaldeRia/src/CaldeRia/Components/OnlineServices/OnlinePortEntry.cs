/*
 * Holds one online service's per-port entry: provider type, algorithm, port and a daily reward
 * rate per MH/s. It also exposes a derived rate that scales that value by the algorithm manager's
 * normalization factor for the entry's algorithm.
 */
using CaldeRia.Infrastructure.Components.Currency;
using CaldeRia.Infrastructure.Intelligence;
using CaldeRia.ScriptInterface;
using Newtonsoft.Json;
using GARVARO.Infrastructure;
using System;

namespace CaldeRia.Components.OnlineServices
{
    [Serializable]
    public class OnlinePortEntry : IOnlineServiceEntry
    {
        public OnlinePortEntry()
        {
        }

        public OnlinePortEntry(OnlineServiceType providerType)
        {
            ProviderType = providerType;
        }

        public OnlineServiceType ProviderType { get; set; }

        public CoinAlgorithm Algorithm { get; set; }

        public int Port { get; set; }

        public double BtcPerMhsPerDay { get; set; }

        /// <summary>
        /// Computed on every read from the application-wide algorithm manager rather than stored,
        /// e.g. a factor of 2 and a BtcPerMhsPerDay of 0.001 give 0.002.
        /// </summary>
        public double BtcPerNormalizedMhsPerDay
        {
            get
            {
                return MinerApplication.GetInstance().GetAlgorithmManager().GetNormalizationFactor(this.Algorithm) * this.BtcPerMhsPerDay;
            }
        }
        
        public string Additional { get; set; }
    }
}
