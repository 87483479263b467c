namespace CaldeRia.ResourceAccess.Gpu.Shared.Nvml;

/// <summary>
/// Selects the NvmlValue member to read: ULong maps to the 32-bit ulVal and ULongLong to ullVal.
/// </summary>
public enum NvmlValueType
{
    /// <summary>
    /// Double precision floating point value
    /// </summary>
    Double = 0,

    /// <summary>
    /// Unsigned int type
    /// </summary>
    UInt = 1,

    /// <summary>
    /// Unsigned long type - use when the language type in your compiler is defined as 32-bits
    /// </summary>
    ULong = 2,

    /// <summary>
    /// Unsigned long long type - use when the language type in your compiler is defined as 64-bits
    /// </summary>
    ULongLong = 3,
}
