using System;
using CaldeRia.Infrastructure.Components;

namespace CaldeRia.App.Shared.Settings
{
    [Serializable]
    public sealed class WeatherSettings : ConfigVersion
    {
        public WeatherSettings Clone()
        {
            return (WeatherSettings)this.MemberwiseClone();
        }
    }
}
