/*
 * Wraps a native NVML device handle as a raw pointer.
 */
namespace CaldeRia.ResourceAccess.Gpu.Shared.Nvml;

using System;

public struct NvmlDevice
{
    public IntPtr Pointer;
}
