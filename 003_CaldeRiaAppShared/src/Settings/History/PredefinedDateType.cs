/*
 * Date range choices for history; Custom is 0, and the rest are fixed spans.
 */
using System;

namespace CaldeRia.App.Shared.Settings.History
{
    [Serializable]
    public enum PredefinedDateType
    {
        Custom = 0x00,
        AllTime = 0x01,
        LastHour = 0x02,
        LastDay = 0x03,
        Last30Days = 0x04,
    }
}
