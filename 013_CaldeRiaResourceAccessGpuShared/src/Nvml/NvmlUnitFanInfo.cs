namespace CaldeRia.ResourceAccess.Gpu.Shared.Nvml;

/// <summary>
/// One native array element: a uint speed followed by an int-sized enum.
/// </summary>
public struct NvmlUnitFanInfo
{
    /// <summary>
    /// Fan speed (RPM)
    /// </summary>
    public uint Speed;

    /// <summary>
    /// Indicates whether a fan is working properly
    /// </summary>
    public NvmlFanState State;
}
