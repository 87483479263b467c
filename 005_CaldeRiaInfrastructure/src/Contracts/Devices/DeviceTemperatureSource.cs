/*
 * Temperature sources numbered 0 to 3; Device is an alias of Standard (0).
 */
using System;

namespace CaldeRia.Infrastructure.Contracts.Devices
{
    [Serializable]
    public enum DeviceTemperatureSource
    {
        Standard = 0,
        Chip = 1,
        Memory = 2,
        Hotspot = 3,
        Device = Standard,
    }
}
