/*
 * Enumerates memory chip makers by numeric code; zero means the maker is unknown.
 */
namespace CaldeRia.ResourceAccess.Gpu.Shared.Entities;

public enum GpuMemoryVendorType : uint
{
    Unknown = 0,
    Samsung = 1,
    Qimonda = 2,
    Elpida = 3,
    Etron = 4,
    Nanya = 5,
    Hynix = 6,
    Mosel = 7,
    Winbond = 8,
    Elite = 9,
    Micron = 10,
}
