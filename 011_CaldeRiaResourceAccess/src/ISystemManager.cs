/*
 * Adds to the OpenCL lookups a hardware monitoring switch and status snapshots that take AMD and
 * Nvidia power factors. It also offers re-initialization, a GPU report string and a clocking
 * manager chosen by type.
 */
using CaldeRia.Infrastructure.Contracts.Clocking;
using CaldeRia.Infrastructure.Contracts.Status.System;
using CaldeRia.ResourceAccess.Gpu.Shared;

namespace CaldeRia.ResourceAccess
{
    public interface ISystemManager : IOpenClProvider
    {
        void SetEnableHardwareMonitoring(bool enableHardwareMonitoring);
        SystemStatus GetStatus(double amdPowerFactor, double nvidiaPowerFactor, bool includeCpuMonitoring);
        IGpuComputer GetGpuSystem();
        void ReInitialize();
        IClockingManager GetClockingManager(ClockingManagerType clockingManagerType);
        string GetGpuReport();
    }
}
