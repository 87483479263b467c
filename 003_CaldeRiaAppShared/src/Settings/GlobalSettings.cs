using System;
using CaldeRia.Infrastructure.Components;

namespace CaldeRia.App.Shared.Settings
{
    [Serializable]
    public sealed class GlobalSettings : ConfigVersion
    {
        public GlobalSettings Clone()
        {
            return (GlobalSettings)this.MemberwiseClone();
        }
    }
}
