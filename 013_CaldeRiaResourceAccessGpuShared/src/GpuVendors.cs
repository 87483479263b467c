/*
 * Holds the PCI vendor ID numbers used to tell GPU makers apart.
 */
namespace CaldeRia.ResourceAccess.Gpu.Shared;

public class GpuVendors
{
    public const int ATI_VENDOR_ID = 4098;
    public const int NVIDIA_VENDOR_ID = 4318;
    public const int INTEL_VENDOR_ID = 0x8086;
}
