using System;
using CaldeRia.Infrastructure.Components;

namespace CaldeRia.App.Shared.Settings.MinerFilters
{
    [Serializable]
    public sealed class MinerFilterSettings : ConfigVersion
    {
        public MinerFilterSettings Clone()
        {
            return (MinerFilterSettings)this.MemberwiseClone();
        }
    }
}
