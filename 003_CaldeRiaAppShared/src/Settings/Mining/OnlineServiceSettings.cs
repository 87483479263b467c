/*
 * Versioned display and scoring options for online services: which providers to show, a profit
 * profile, a NiceHash domain match string read through StringLookup.cxm, the per-service entries,
 * and switches for pool performance and volatility.
 */
using CaldeRia.Infrastructure.Components;
using CaldeRia.Infrastructure.Mining.OnlineServices;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Intelligence;
using System;
using System.Collections.Generic;

namespace CaldeRia.App.Shared.Settings.Mining
{
    [Serializable]
    public sealed class OnlineServiceSettings : ConfigVersion
    {
        public OnlineServiceType DisplayProviders = OnlineServiceType.All;

        public ProfitProfileType ServiceDisplayProfitProfileType;

        public string NiceHashDomainMatching = StringLookup.cxm(-1533272100);

        public List<OnlineServiceEntry> EntryList = new List<OnlineServiceEntry>();
        /// <summary>
        /// Starts at -1, which lies outside any list index.
        /// </summary>
        public int ServiceDisplayProfitProfile = -1;

        public bool UsePoolPerformance;
        public bool UseVolatility;
        /// <summary>
        /// Hours over which the pool volatility is taken: 24 or 72.
        /// </summary>
        public int VolatilityInterval = 24;
    
        /// <summary>
        /// EntryList is copied into a new list, so adding or removing entries on the clone leaves
        /// the original's list as it was. The entries themselves are not cloned.
        /// </summary>
        public OnlineServiceSettings Clone()
        {
            OnlineServiceSettings clone = (OnlineServiceSettings)this.MemberwiseClone();
            clone.EntryList = new List<OnlineServiceEntry>(this.EntryList);
            return clone;
        }
}
}
