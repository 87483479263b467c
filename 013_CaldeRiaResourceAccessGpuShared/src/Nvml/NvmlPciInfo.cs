/*
 * Mirrors NVML's PCI information record for marshalling, so field order must match the native
 * layout.
 */
namespace CaldeRia.ResourceAccess.Gpu.Shared.Nvml;

using System.Runtime.InteropServices;

public struct NvmlPciInfo
{
    /// <summary>
    /// Marshalled as an inline, fixed 16-character string buffer.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
    public string busId;
    public uint domain;
    public uint bus;
    public uint device;
    public uint pciDeviceId;
    public uint pciSubSystemId;
    public uint reserved0;
    public uint reserved1;
    public uint reserved2;
    public uint reserved3;
}
