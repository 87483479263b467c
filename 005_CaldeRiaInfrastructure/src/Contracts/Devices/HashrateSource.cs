/*
 * Only two distinct values exist: Actual aliases Device (0), and Ideal aliases DevoceIdeal (1).
 */
using System;

namespace CaldeRia.Infrastructure.Contracts.Devices
{
    [Serializable]
    public enum HashrateSource
    {
        Device = 0,
        DevoceIdeal = 1,
        Actual = Device,
        Ideal = DevoceIdeal,
    }
}
