/*
 * Dashboard display styles; the enum is serializable, so keep each value's number fixed.
 */
using System;

namespace CaldeRia.App.Shared.Settings.Dashboard
{
    [Serializable]
    public enum DashboardMode
    {
        Graph = 0x00,
        DarkTables = 0x01,
        Minimal = 0x02,
    }
}
