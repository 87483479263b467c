namespace CaldeRia.ResourceAccess.Gpu.Shared.Nvml;


/// <summary>
/// Read as the State field of NvmlUnitFanInfo, with values as the native side reports them.
/// </summary>
public enum NvmlFanState
{
    /// <summary>
    /// Fan is working properly
    /// </summary>
    NVML_FAN_NORMAL = 0,

    /// <summary>
    /// Fan has failed
    /// </summary>
    NVML_FAN_FAILED = 1,
}
