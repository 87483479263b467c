/*
 * Wraps a native NVML unit handle as a raw pointer.
 */
namespace CaldeRia.ResourceAccess.Gpu.Shared.Nvml;

using System;

public struct NvmlUnit
{
    public IntPtr Pointer;
}
