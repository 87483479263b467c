using System;
using CaldeRia.Infrastructure.Components;

namespace CaldeRia.App.Shared.Settings.Dashboard
{
    [Serializable]
    public sealed class DashboardSettings : ConfigVersion
    {
        public bool CountDisabledMiners;
        public bool CountAsicSubDevices;

        public DashboardSettings Clone()
        {
            return (DashboardSettings)this.MemberwiseClone();
        }
    }
}
