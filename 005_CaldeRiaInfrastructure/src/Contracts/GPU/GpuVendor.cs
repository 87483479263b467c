/*
 * Vendor bits under Flags. General equals None (0), so HasFlag(General) is true for every value.
 */
using System;

namespace CaldeRia.Infrastructure.Contracts.GPU
{
    [Serializable]
    [Flags]
    public enum GpuVendor
    {
        None = 0x0,
        AMD = 0x1,
        Nvidia = 0x2,
        Intel = 0x4,
        Amd = AMD,
        General = None
    }
}
