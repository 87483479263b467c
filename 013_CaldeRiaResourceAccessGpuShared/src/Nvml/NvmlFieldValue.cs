namespace CaldeRia.ResourceAccess.Gpu.Shared.Nvml;

/// <summary>
/// Sequential layout mirrors the native field value record, so field order and widths must not
/// change. valueType selects which overlapping NvmlValue member to read.
/// </summary>
public struct NvmlFieldValue
{
    /// <summary>
    /// ID that identifies the field
    /// </summary>
    public uint fieldId;

    /// <summary>
    /// ID that identifies the scope of this request
    /// </summary>
    public uint scopeId;

    /// <summary>
    /// Timestamp of this value
    /// </summary>
    public ulong timestamp;

    /// <summary>
    /// How long this field value took to update (in usec)
    /// </summary>
    public ulong latencyUsec;

    /// <summary>
    /// Type of the value stored in value
    /// </summary>
    public NvmlValueType valueType;

    /// <summary>
    /// Return code for retrieving this value.
    /// </summary>
    public NvmlStatus nvmlReturn;

    /// <summary>
    /// Value for this field. This is only valid if nvmlReturn == NVML_SUCCESS
    /// </summary>
    public NvmlValue value;
}
