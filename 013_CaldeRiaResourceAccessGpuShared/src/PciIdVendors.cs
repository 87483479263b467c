/*
 * Finds a board maker's display name from the low 16 bits of a PCI ID, using a fixed static table.
 */
namespace CaldeRia.ResourceAccess.Gpu.Shared;

using System.Collections.Generic;

public class PciIdVendors
{
    /// <summary>
    /// Keys must stay unique, or the initializer throws when the type loads. Some makers appear
    /// under two IDs.
    /// </summary>
    private static readonly Dictionary<int, string> vendors = new Dictionary<int, string>()
    {
        { GpuVendors.ATI_VENDOR_ID, "AMD" },
        { 4163, "Asus" },
        { 4168, "Elsa" },
        { 4221, "Leadtek" },
        { 4272, "Gainward" },
        { GpuVendors.NVIDIA_VENDOR_ID, "Nvidia" },
        { 5208, "Gigabyte" },
        { 5218, "MSI" },
        { 5260, "PowerColor" },
        { 5451, "PNY" },
        { 5481, "Palit" },
        { 5762, "XFX" },
        { 5963, "Sapphire" },
        { 6217, "ASRock" },
        { 6509, "Club3D" },
        { 6510, "PNY" },
        { 6618, "Zotac" },
        { 6641, "BFG" },
        { 6860, "PoV" },
        { 6988, "Galax" },
        { 7586, "Sapphire" },
        { 7854, "XFX" },
        { 14402, "EVGA" },
        { 29559, "Colorful" },
    };

    public static string GetByPciId(uint pciId)
    {
        // Only the low 16 bits are kept: 0x000110DE becomes 0x10DE, which is 4318 and maps to
        // Nvidia. An unmatched ID returns null.
        var id = pciId & 0xFFFF;

        return vendors.TryGetValue((int)id, out var value) ? value : null;
    }
}
