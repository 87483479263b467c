/*
 * Contract for one GPU: its identity, value ranges for core clock, memory, power, voltage and fan,
 * a read of current state as an AbGpu, and calls to apply a GpuSet or reset to defaults.
 */
using CaldeRia.Infrastructure.Contracts.Clocking;
using CaldeRia.ResourceAccess.Gpu.Shared.Entities;

namespace CaldeRia.ResourceAccess.SystemMonitor.Linux
{
    public interface ISimlpeGpu
    {
        string Name { get; }
        int GlobalDeviceId { get; }
        int VendorDeviceId { get; }        
        string SubvendorName { get; }
        int PciBusId { get; }

        GpuValueRange ClockRange { get; }
        GpuValueRange MemoryRange { get; }
        GpuValueRange PowerRange { get; }
        GpuValueRange VoltageRange { get; }
        GpuFanRange FanRange { get; }
        bool SetState( GpuSet gpuSet );
        AbGpu GetAbGpu();
        bool Reset();
    }
}
