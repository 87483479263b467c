using System;
using CaldeRia.Infrastructure.Components;

namespace CaldeRia.App.Shared.Settings.Dashboard
{
    /// <summary>
    /// The dashboard chart: whether it is drawn, over which interval (60 minutes, or 1440 for a
    /// day), how many miners and devices it shows, and whether it charts coins instead of miners.
    /// </summary>
    [Serializable]
    public sealed class ChartSettings : ConfigVersion
    {
        public bool Enabled = true;
        public bool IsCoinView;
        public int ChartIntervalMinutes = 60;
        public int MaxMiners = 10;
        public int MaxDevices = 10;
        public bool IncludeDeviceTemp;
    }
}
