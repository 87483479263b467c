using System;
using System.Collections.Generic;
using CaldeRia.Infrastructure.Components;

namespace CaldeRia.App.Shared.Settings.MinerFilters
{
    /// <summary>
    /// The stored filter of the miner list.
    /// </summary>
    [Serializable]
    public sealed class MinerFilterSettings : ConfigVersion, IMinerFilter
    {
        public FilterMode FilterMode { get; set; }

        public List<MinerFilter> FilterList { get; set; } = new List<MinerFilter>();

        public MinerFilterSettings Clone()
        {
            MinerFilterSettings clone = (MinerFilterSettings)this.MemberwiseClone();
            clone.FilterList = new List<MinerFilter>(this.FilterList);
            return clone;
        }
    }
}
