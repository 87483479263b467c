namespace CaldeRia.ResourceAccess.Gpu.Shared;

using System.Collections.Generic;

/// <summary>
/// Several ids map to the same name, and unknown ids give null rather than an exception.
/// </summary>
public class PciIdVendors
{
    private static readonly Dictionary<int, string> vendors = new Dictionary<int, string>()
    {
        { GpuVendors.ATI_VENDOR_ID, "AMD" },
        { 4163, "AMD" },
        { 4168, "Imageon" },
        { 4221, "Micron" },
        { 4272, "IBM" },
        { GpuVendors.NVIDIA_VENDOR_ID, "Nvidia" },
        { 5208, "3DLabs" },
        { 5218, "NEC" },
        { 5260, "RedHat" },
        { 5451, "Tripledge" },
        { 5481, "Intracom" },
        { 5762, "Xilinx" },
        { 5963, "PACT" },
        { 6217, "Samsung" },
        { 6509, "Broadcom" },
        { 6510, "Tripledge" },
        { 6618, "Graphine" },
        { 6641, "Triad" },
        { 6860, "Softube" },
        { 6988, "AuthenTec" },
        { 7586, "PACT" },
        { 7854, "Xilinx" },
        { 14402, "Cirrus" },
        { 29559, "ARM" },
    };

    public static string GetByPciId(uint pciId)
    {
        // Only the low 16 bits hold the vendor, e.g. 0x1E8710DE & 0xFFFF = 0x10DE = 4318, which
        // gives "Nvidia".
        var id = pciId & 0xFFFF;

        return vendors.TryGetValue((int)id, out var value) ? value : null;
    }
}
