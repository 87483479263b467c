/*
 * Gives access to a machine's GPUs as a count, a sequence and by index.
 */
namespace CaldeRia.ResourceAccess.Gpu.Shared;

using System.Collections.Generic;
using CaldeRia.ResourceAccess.Gpu.Shared.Entities;

public interface IGpuComputer
{
    int GpuCount { get; }

    IEnumerable<IGpu> GPUs { get; }

    IGpu GetGpu(int index);
}
