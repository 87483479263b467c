/*
 * Miner-level operations: running miner and device commands, benchmarks and upgrades, fetching
 * screen captures and service logs from managed miners, executing actions, toggling connections,
 * and applying templates. The void methods give callers nothing to await, and several of them take
 * useAsync and useBatch flags that the caller sets on each call.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using CaldeRia.Infrastructure.Contracts.Audit;
using CaldeRia.Infrastructure.Contracts.Commands;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.System;

namespace CaldeRia.App.Shared.ClientServer.Interfaces
{
    public interface IMinerCS
    {
        /// <summary>
        /// useAsync, useBatch and triggeredByRule have no defaults, so every caller must state all
        /// three.
        /// </summary>
        void RunMinerCommand(List<MinerBase> minerList, MinerCommand minerCommand, AuditUser auditUser, bool useAsync, bool useBatch, bool triggeredByRule);
        void RunDeviceCommand(MinerBase miner, List<string> devices, DeviceCommandType deviceCommandType, int value, AuditUser auditUser);
        /// <summary>
        /// Same as the overload above, but without the int value argument.
        /// </summary>
        void RunDeviceCommand(MinerBase miner, List<string> devices, DeviceCommandType deviceCommandType, AuditUser auditUser);
        void RunBenchmark(MinerBase miner, BenchmarkCommand benchmarkCommand, AuditUser auditUser, bool useAsync);
        /// <summary>
        /// Takes the same flags as RunMinerCommand and adds isUserInitiated.
        /// </summary>
        void Upgrade(List<MinerBase> minerList, AuditUser auditUser, bool useAsync, bool useBatch, bool triggeredByRule, bool isUserInitiated);

        Task<byte[]> CaptureScreenAsync(ManagedMiner miner, bool windowOnly);
        Task<ServiceLog> GetServiceLogAsync(ManagedMiner miner);
        Task<bool> SystemStatusReInitializeAsync(ManagedMiner miner);
        /// <summary>
        /// Returns a bool, while EnableDisableConnectionAsync below takes the same arguments and
        /// returns a plain Task.
        /// </summary>
        Task<bool> ExecuteMinerActionAsync(List<MinerBase> minerList, MinerCommandType commandType, AuditUser auditUser);
        Task EnableDisableConnectionAsync(List<MinerBase> minerList, MinerCommandType commandType, AuditUser auditUser);
        /// <summary>
        /// The template and its targets share one type: ExternalMiner here and ManagedMiner in the
        /// next method.
        /// </summary>
        Task ApplyExternalTemplateAsync(ExternalMiner template, List<ExternalMiner> minerList, AuditUser auditUser);
        Task ApplyManagedTemplateAsync(ManagedMiner template, List<ManagedMiner> minerList, AuditUser auditUser);
    }
}
