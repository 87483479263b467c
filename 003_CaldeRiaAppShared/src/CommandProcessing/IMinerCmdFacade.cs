/*
 * Facade contract for sending commands to miners. Most methods take a List<MinerBase> of targets,
 * which is the type that the ById, ByIds and ByMiner helpers return. Per-device commands instead
 * take a single IMinerBase and a deviceIds string. The commands cover process control (start,
 * stop, restart, reboot, shutdown), pool management, GPU, ASIC and FPGA device settings, software
 * upgrade and cleanup, diagnostics, raw API and remote commands, key sending, and benchmarks.
 */
using CaldeRia.Infrastructure.Contracts.Audit;
using CaldeRia.Infrastructure.Contracts.Miner;
using System.Collections.Generic;
using CaldeRia.Infrastructure.Contracts.Commands;

namespace CaldeRia.App.Shared.CommandProcessing
{
    public interface IMinerCmdFacade
    {
        void ApiCommand(List<MinerBase> minerList, string command, string parameters);
        void ApiReport(List<MinerBase> minerList);
        void AsicDisable(IMinerBase miner, string deviceIds);
        void AsicEnable(IMinerBase miner, string deviceIds);
        /// <summary>
        /// ById, both ByIds overloads (int array or List&lt;int&gt;) and ByMiner all return
        /// List&lt;MinerBase&gt;. That is the parameter type of the list-based commands, so a
        /// lookup result can be passed straight in.
        /// </summary>
        List<MinerBase> ById(int minerId);
        List<MinerBase> ByIds(int[] idList);
        List<MinerBase> ByIds(List<int> idList);
        List<MinerBase> ByMiner(MinerBase miner);
        void CleanupSoftware(List<MinerBase> minerList);
        void ClearCommandQueue(List<MinerBase> minerList);
        void Diagnostics(List<MinerBase> minerList, int duration);
        void DiagnosticsGpu(List<MinerBase> minerList);
        void DisableFailoverOnly(List<MinerBase> minerList);
        void EnableFailoverOnly(List<MinerBase> minerList);
        void FpgaDisable(IMinerBase miner, string deviceIds);
        void FpgaEnable(IMinerBase miner, string deviceIds);
        /// <summary>
        /// The parameter names give the units: valueMhz for the core and memory clocks and
        /// valuePercent for fan speed. In every device command, deviceIds is a single string rather
        /// than a list.
        /// </summary>
        void GpuClock(IMinerBase miner, string deviceIds, int valueMhz);
        void GpuDisable(IMinerBase miner, string deviceIds);
        void GpuEnable(IMinerBase miner, string deviceIds);
        void GpuFanPercent(IMinerBase miner, string deviceIds, int valuePercent);
        void GpuIntensity(IMinerBase miner, string deviceIds, int value);
        void GpuMemClock(IMinerBase miner, string deviceIds, int valueMhz);
        void GpuReset(IMinerBase miner, string deviceIds);
        void Help(List<MinerBase> minerList);
        /// <summary>
        /// Pool commands come in two families. PoolAdd and PoolSwitchTo take one pool id, with a
        /// Single or Group variant each. PoolDisable, Enable, Prioritize, Priority, Quota and
        /// Remove take a List&lt;int&gt; of runtime pool ids.
        /// </summary>
        void PoolAddGroup(List<MinerBase> minerList, int poolId);
        void PoolAddSingle(List<MinerBase> minerList, int poolId);
        void PoolDisable(List<MinerBase> minerList, List<int> poolRuntimeIds);
        void PoolEnable(List<MinerBase> minerList, List<int> poolRuntimeIds);
        void PoolPrioritize(List<MinerBase> minerList, List<int> poolRuntimeIds);
        void PoolPriority(List<MinerBase> minerList, List<int> poolRuntimeIds, string prioOrder);
        void PoolQuota(List<MinerBase> minerList, List<int> poolRuntimeIds, string quota);
        void PoolRemove(List<MinerBase> minerList, List<int> poolRuntimeIds);
        void PoolSaveDefault(List<MinerBase> minerList);
        void PoolSwitchToGroup(List<MinerBase> minerList, int poolId);
        void PoolSwitchToSingle(List<MinerBase> minerList, int poolId);
        void Reboot(List<MinerBase> minerList);
        void RemoteAdminCommand(List<MinerBase> minerList, string command, string parameters);
        void RemoteCommand(List<MinerBase> minerList, string command, string parameters);
        void Restart(List<MinerBase> minerList);
        void RestartNoSwitch(List<MinerBase> minerList);
        void SendKeys(List<MinerBase> minerList, string keys);
        void Shutdown(List<MinerBase> minerList);
        void Start(List<MinerBase> minerList);
        void StartAndPrioritize(List<MinerBase> minerList, int topPriorityPoolId);
        void StartNoSwitch(List<MinerBase> minerList);
        void Stop(List<MinerBase> minerList);
        void Upgrade(List<MinerBase> minerList);
        void UpgradeAsic(List<MinerBase> minerList);
        void RunBenchmark(IMinerBase miner, BenchmarkCommand benchmarkCommand);
    }
}
