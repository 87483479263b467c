using CaldeRia.Components.OnlineServices;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Intelligence;
using System;
using System.Collections.Generic;

namespace CaldeRia.Entities.Settings
{
    /// <summary>
    /// Which online services are listed and which profit profile is used to display them.
    /// </summary>
    [Serializable]
    public sealed class OnlineServiceSettings
    {
        public OnlineServiceType DisplayProviders = OnlineServiceType.All;

        public ProfitProfileType ServiceDisplayProfitProfileType;

        public string NiceHashDomainMatching = StringLookup.cxm(-1533272100);

        public List<OnlineServiceEntry> EntryList = new List<OnlineServiceEntry>();
        /// <summary>
        /// -1 means no display profit profile is selected.
        /// </summary>
        public int ServiceDisplayProfitProfile = -1;
    }
}
