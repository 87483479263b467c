using System;
using CaldeRia.Infrastructure.Components;

namespace CaldeRia.App.Shared.Settings.Miner
{
    [Serializable]
    public sealed class AntminerAutoApi : ConfigVersion
    {
        public AntminerAutoApi Clone()
        {
            return (AntminerAutoApi)this.MemberwiseClone();
        }
    }
}
