using System;
using CaldeRia.Infrastructure.Components;

namespace CaldeRia.App.Shared.Settings.History
{
    [Serializable]
    public sealed class ActivityLogSettings : ConfigVersion
    {
        public ActivityLogSettings Clone()
        {
            return (ActivityLogSettings)this.MemberwiseClone();
        }
    }
}
