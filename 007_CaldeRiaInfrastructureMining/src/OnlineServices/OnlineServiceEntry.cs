using System;
using CaldeRia.Infrastructure.Intelligence;
using CaldeRia.ScriptInterface;

namespace CaldeRia.Infrastructure.Mining.OnlineServices
{
    /// <summary>
    /// A serializable description of one online profitability service. The parameterless
    /// constructor allows creation without arguments, leaving every property at its default.
    /// </summary>
    [Serializable]
    public class OnlineServiceEntry : IOnlineServiceEntry
    {
        public OnlineServiceEntry()
        {
        }

        public OnlineServiceEntry(string description, OnlineServiceType providerType)
        {
            this.Description = description;
            this.ProviderType = providerType;
        }

        public string Description { get; set; }

        public OnlineServiceType ProviderType { get; set; }

        public string Algorithm { get; set; }

        public double BtcPerMhsPerDay { get; set; }

        public string Additional { get; set; }

        /// <summary>
        /// When set, this is used as the URL base that pool addresses are matched against.
        /// </summary>
        public string CustomUrlBase { get; set; }

        /// <summary>
        /// The pool's own figures (miners and hashrate), set where the service publishes them;
        /// HasPoolInfo tells they are there.
        /// </summary>
        public int Miners { get; set; }

        public double PoolHashrate { get; set; }

        public bool HasPoolInfo { get; set; }
    }
}
