using System.Collections.Generic;
using CaldeRia.Infrastructure.Contracts.Status.System;

namespace CaldeRia.Infrastructure.Engines.Common.Prepare
{
    /// <summary>
    /// All GPUs of the machine and the ones selected for a miner. Both lists start empty.
    /// </summary>
    public class GpuLists
    {
        public List<GpuStatus> AllGpus { get; set; } = new List<GpuStatus>();

        public List<GpuStatus> SelectedGpus { get; set; } = new List<GpuStatus>();
    }
}
