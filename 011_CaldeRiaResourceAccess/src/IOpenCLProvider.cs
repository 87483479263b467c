/*
 * Looks up OpenCL platform and device indexes by GPU vendor or PCI bus ID, and lists devices.
 */
using System.Collections.Generic;
using CaldeRia.Infrastructure.Contracts.GPU;

namespace CaldeRia.ResourceAccess
{
    public interface IOpenClProvider
    {
        int GetOpenClPlatformId(GpuVendor gpuVendor);
        int GetOpenClIndexByPciBusId(int pciBusId);
        List<OpenClDevice> GetOpenClDeviceList();
    }
}
