/*
 * GPU clocking for managed miners and hosts. It applies a ClockingProfile to chosen AbGpu devices
 * for an AuditUser, reads settings, and sets a profile or an AbCommand list on a host, reporting
 * success as a bool.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using CaldeRia.App.Shared.Gpu;
using CaldeRia.Infrastructure.Contracts.Audit;
using CaldeRia.Infrastructure.Contracts.Clocking;
using CaldeRia.Infrastructure.Contracts.Hosts;
using CaldeRia.Infrastructure.Contracts.Miner;
using GpuClocking = CaldeRia.Infrastructure.Dtos.ClientServices.GpuClockingDto;

namespace CaldeRia.App.Shared.ClientServer.Interfaces
{
    public interface IGpuClockingCS
    {
        Task ApplyProfile(List<ManagedMiner> minerList, ClockingProfile profile, IReadOnlyList<AbGpu> selectedGpus, AuditUser user);
        /// <summary>
        /// GpuClocking is an alias for GpuClockingDto; this overload reads it for a host list and
        /// the next one for a managed-miner list.
        /// </summary>
        Task<GpuClocking> GetClockingSettings(List<Host> hostList);
        Task<GpuClocking> GetClockingSettings(List<ManagedMiner> minerList);
        Task<bool> SetClockingProfile(Host host, ClockingProfileType clockingProfileType, int clockingProfileId, AuditUser user);
        Task<bool> SetClockingSettings(Host host, List<AbCommand> commandList, AuditUser user);
    }
}
