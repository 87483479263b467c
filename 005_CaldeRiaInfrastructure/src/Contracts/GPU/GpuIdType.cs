/*
 * Three id schemes numbered 0 to 2. OpenCl aliases OpenClGlobalId, and PciBusId aliases
 * VendorIdSortedByPciBusId.
 */
using System;

namespace CaldeRia.Infrastructure.Contracts.GPU
{
    [Serializable]
    public enum GpuIdType
    {
        VendorId = 0,
        VendorIdSortedByPciBusId = 1,
        OpenClGlobalId = 2,
        OpenCl = OpenClGlobalId,
        PciBusId = VendorIdSortedByPciBusId
    }
}
