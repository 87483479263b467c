namespace CaldeRia.ResourceAccess.Gpu.Shared.Nvml;

using System;

/// <summary>
/// Values are the native return codes, so a raw int result casts directly. A code outside these
/// values still casts but matches no member, and 999 leaves a gap after 19.
/// </summary>
public enum NvmlStatus
{
    /// <summary>
    /// The operation was successful
    /// </summary>
    Success = 0,

    /// <summary>
    /// NVML was not first initialized with nvmlInit()
    /// </summary>
    Uninitialized = 1,

    /// <summary>
    /// A supplied argument is invalid
    /// </summary>
    InvalidArgument = 2,

    /// <summary>
    /// The requested operation is not available on target device
    /// </summary>
    NotSupported = 3,

    /// <summary>
    /// The current user does not have permission for operation
    /// </summary>
    NoPermission = 4,

    /// <summary>
    /// Deprecated: Multiple initializations are now allowed through ref counting
    /// </summary>
    [Obsolete("Deprecated: Multiple initializations are now allowed through ref counting")]
    AlreadyInitialized = 5,

    /// <summary>
    /// A query to find an object was unsuccessful
    /// </summary>
    NotFound = 6,

    /// <summary>
    /// An input argument is not large enough
    /// </summary>
    InsufficientSize = 7,

    /// <summary>
    /// A device's external power cables are not properly attached
    /// </summary>
    InsufficientPower = 8,

    /// <summary>
    /// NVIDIA driver is not loaded
    /// </summary>
    DriverNotLoaded = 9,

    /// <summary>
    /// User provided timeout passed
    /// </summary>
    TimeOut = 10,

    /// <summary>
    /// NVIDIA Kernel detected an interrupt issue with a GPU
    /// </summary>
    IRQIssue = 11,

    /// <summary>
    /// NVML Shared Library couldn't be found or loaded
    /// </summary>
    LibraryNotFound = 12,

    /// <summary>
    /// Local version of NVML doesn't implement this function
    /// </summary>
    FunctionNotFound = 13,

    /// <summary>
    /// infoROM is corrupted
    /// </summary>
    CorruptedInfoROM = 14,

    /// <summary>
    /// The GPU has fallen off the bus or has otherwise become inaccessible
    /// </summary>
    GPUIsLost = 15,

    /// <summary>
    /// The GPU requires a reset before it can be used again
    /// </summary>
    ResetRequired = 16,

    /// <summary>
    /// Keeps code 17 aligned with the native numbering.
    /// </summary>
    OperatingSystem = 17,

    /// <summary>
    /// RM detects a driver/library version mismatch
    /// </summary>
    LibRMVersionMismatch = 18,

    /// <summary>
    /// An operation cannot be performed because the GPU is currently in use
    /// </summary>
    InUse = 19,

    /// <summary>
    /// An unknown error occurred
    /// </summary>
    Unknown = 999,

    /// <summary>
    /// The operation was successful (the native name)
    /// </summary>
    NVML_SUCCESS = Success,
}
