/*
 * Cloud feature states; the enum is serializable, so each name must keep its number.
 */
using System;

namespace CaldeRia.App.Shared.Settings.Cloud
{
    [Serializable]
    public enum CloudState
    {
        Disabled = 0x00,
        EnableAll = 0x01,
        EnableMonitoring = 0x02,
        EnableBasic = 0x03,
    }
}
