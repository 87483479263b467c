using System;
using CaldeRia.Infrastructure.Components;
using CaldeRia.App.Shared.Settings.Types;
using CaldeRia.Infrastructure.Entities.Settings;

namespace CaldeRia.App.Shared.Settings.Ui
{
    [Serializable]
    public sealed class AppearanceSettings : ConfigVersion
    {
        public WindowColorScheme ColorScheme;
        public bool DarkMode;
        public TemperatureMode TemperatureMode;
        public TreeMode MinerListMode;
        public bool DisplayAntminerChipTemperature;
        public bool DisplayProfit = true;
        public bool DisplayPowerEfficiency;
        public bool MinerGroupDisplayHashingMiners;
        public MinerGroupSummaryDisplay MinerGroupSummaryDisplay;
        /// <summary>
        /// Miners behind a proxy are shown with the proxy's name appended.
        /// </summary>
        public bool ProxyAppendName;
        public Dashboard.DashboardMode DashboardMode;

        public AppearanceSettings Clone()
        {
            return (AppearanceSettings)this.MemberwiseClone();
        }
    }
}
