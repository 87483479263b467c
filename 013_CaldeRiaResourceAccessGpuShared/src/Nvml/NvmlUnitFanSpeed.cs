namespace CaldeRia.ResourceAccess.Gpu.Shared.Nvml;

using System.Runtime.InteropServices;

/// <summary>
/// Fans always marshals 24 slots, and only the first Count entries describe real fans.
/// </summary>
public struct NvmlUnitFanSpeed
{
    /// <summary>
    /// Speeds of the fans
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = NvmlConstants.NVML_MAX_UNITFANSPEEDS)]
    public NvmlUnitFanInfo[] Fans;

    /// <summary>
    /// The number of fans in this unit
    /// </summary>
    public int Count;
}
