/*
 * Temperature display: maximum, average or all values; keep the numbers fixed.
 */
using System;

namespace CaldeRia.App.Shared.Settings.Types
{
    [Serializable]
    public enum TemperatureMode
    {
        Max = 0x00,
        Avg = 0x01,
        All = 0x02
    }
}
