namespace CaldeRia.ResourceAccess.Gpu.Shared.Nvml;

using System.Runtime.InteropServices;

/// <summary>
/// See nvmlValue_t
/// </summary>
[StructLayout(LayoutKind.Explicit)]
public struct NvmlValue
{
    /// <summary>
    /// All members share offset 0, so only the member named by valueType is meaningful; the others
    /// reinterpret the same bytes.
    /// </summary>
    [FieldOffset(0)]
    public double dVal;                    //!< If this value corresponds to a \ref nvmlValueType_t.NVML_VALUE_TYPE_DOUBLE

    [FieldOffset(0)]
    public uint uiVal;                    //!< If this value corresponds to a \ref nvmlValueType_t.NVML_VALUE_TYPE_UNSIGNED_INT

    /// <summary>
    /// ulVal is 32 bits, matching a 32-bit C unsigned long.
    /// </summary>
    [FieldOffset(0)]
    public uint ulVal;                    //!< If this value corresponds to a \ref nvmlValueType_t.NVML_VALUE_TYPE_UNSIGNED_LONG

    [FieldOffset(0)]
    public ulong ullVal;                  //!< If this value corresponds to a \ref nvmlValueType_t.NVML_VALUE_TYPE_UNSIGNED_LONG_LONG
}
