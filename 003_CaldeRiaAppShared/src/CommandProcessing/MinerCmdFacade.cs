using System.Collections.Generic;
using System.Linq;
using CaldeRia.App.Shared.Application.Security;
using CaldeRia.App.Shared.ClientServer.Interfaces;
using CaldeRia.App.Shared.Mining;
using CaldeRia.Infrastructure.Contracts.Audit;
using CaldeRia.Infrastructure.Contracts.Commands;
using CaldeRia.Infrastructure.Contracts.Miner;
using GARVARO.Infrastructure;

namespace CaldeRia.App.Shared.CommandProcessing
{
    public class MinerCmdFacadeFactory : IMinerCmdFacadeFactory
    {
        public IMinerCmdFacade Create(bool triggeredByRule, bool useAsync = true, bool isUserInitiated = false, bool useBatch = false, AuditUser user = null)
        {
            return new MinerCmdFacade(triggeredByRule, useAsync, isUserInitiated, useBatch, user);
        }
    }

    /// <summary>
    /// Miner, device and pool commands by name, sent through the miner service (IMinerCS) with the
    /// flags the facade was created with. Without a user the system is recorded. Device commands
    /// carry "deviceIds" or "deviceIds,value" as their parameter; a pool command on several pools
    /// is sent once per pool.
    /// </summary>
    public class MinerCmdFacade : IMinerCmdFacade
    {
        private readonly bool triggeredByRule;
        private readonly bool useAsync;
        private readonly bool isUserInitiated;
        private readonly bool useBatch;
        private readonly AuditUser user;

        public MinerCmdFacade(bool triggeredByRule, bool useAsync, bool isUserInitiated, bool useBatch, AuditUser user)
        {
            this.triggeredByRule = triggeredByRule;
            this.useAsync = useAsync;
            this.isUserInitiated = isUserInitiated;
            this.useBatch = useBatch;
            this.user = user ?? ObjectContainer.Get<ISecurityManager>()?.AuditSystem;
        }

        private void Run(List<MinerBase> minerList, MinerCommand command)
        {
            command.TriggeredByRule = triggeredByRule;
            command.IsUserInitiated = isUserInitiated;
            ObjectContainer.Get<IMinerCS>().RunMinerCommand(minerList, command, user, useAsync, useBatch, triggeredByRule);
        }

        private void Run(List<MinerBase> minerList, MinerCommandType type, string parameter = null, string parameter2 = null)
        {
            Run(minerList, new MinerCommand(type) { Parameter = parameter, Parameter2 = parameter2 });
        }

        private void Device(IMinerBase miner, DeviceCommandType type, string deviceIds, int? value = null)
        {
            Run(ByMiner(miner as MinerBase), new DeviceCommand(type, value.HasValue ? deviceIds + "," + value.Value : deviceIds));
        }

        private void Pools(List<MinerBase> minerList, PoolCommandType type, IEnumerable<int> poolIds, string parameter = null)
        {
            foreach (var poolId in poolIds)
            {
                Run(minerList, new PoolCommand(type, poolId) { Parameter = parameter });
            }
        }

        public List<MinerBase> ById(int minerId)
        {
            return ByIds(new List<int> { minerId });
        }

        public List<MinerBase> ByIds(int[] idList)
        {
            return ByIds(idList.ToList());
        }

        public List<MinerBase> ByIds(List<int> idList)
        {
            var miners = ObjectContainer.Get<IMinerCollection>();
            return idList.Select(miners.GetById).Where(m => m != null).ToList();
        }

        public List<MinerBase> ByMiner(MinerBase miner)
        {
            return miner == null ? new List<MinerBase>() : new List<MinerBase> { miner };
        }

        public void ApiCommand(List<MinerBase> minerList, string command, string parameters) => Run(minerList, MinerCommandType.ApiCommand, command, parameters);
        public void ApiReport(List<MinerBase> minerList) => Run(minerList, MinerCommandType.ApiReport);
        public void CleanupSoftware(List<MinerBase> minerList) => Run(minerList, MinerCommandType.CleanupSoftware);
        public void ClearCommandQueue(List<MinerBase> minerList) => Run(minerList, MinerCommandType.ClearCommandQueue);
        public void Diagnostics(List<MinerBase> minerList, int duration) => Run(minerList, MinerCommandType.Diagnostics, duration.ToString());
        public void DiagnosticsGpu(List<MinerBase> minerList) => Run(minerList, MinerCommandType.DiagnosticsGpu);
        public void DisableFailoverOnly(List<MinerBase> minerList) => Run(minerList, MinerCommandType.DisableFailoverOnly);
        public void EnableFailoverOnly(List<MinerBase> minerList) => Run(minerList, MinerCommandType.EnableFailoverOnly);
        public void Help(List<MinerBase> minerList) => Run(minerList, MinerCommandType.Help);
        public void Reboot(List<MinerBase> minerList) => Run(minerList, MinerCommandType.Reboot);
        public void RemoteAdminCommand(List<MinerBase> minerList, string command, string parameters) => Run(minerList, MinerCommandType.RemoteAdminCommand, command, parameters);
        public void RemoteCommand(List<MinerBase> minerList, string command, string parameters) => Run(minerList, MinerCommandType.RemoteCommand, command, parameters);
        public void Restart(List<MinerBase> minerList) => Run(minerList, MinerCommandType.Restart);
        public void RestartNoSwitch(List<MinerBase> minerList) => Run(minerList, MinerCommandType.RestartNoSwitch);
        public void SendKeys(List<MinerBase> minerList, string keys) => Run(minerList, MinerCommandType.SendKeys, keys);
        public void Shutdown(List<MinerBase> minerList) => Run(minerList, MinerCommandType.Shutdown);
        public void Start(List<MinerBase> minerList) => Run(minerList, MinerCommandType.Start);
        public void StartNoSwitch(List<MinerBase> minerList) => Run(minerList, MinerCommandType.StartNoSwitch);
        public void Stop(List<MinerBase> minerList) => Run(minerList, MinerCommandType.Stop);
        public void Upgrade(List<MinerBase> minerList) => Run(minerList, MinerCommandType.Upgrade);
        public void UpgradeAsic(List<MinerBase> minerList) => Run(minerList, MinerCommandType.UpgradeAsic);

        public void StartAndPrioritize(List<MinerBase> minerList, int topPriorityPoolId)
        {
            Run(minerList, new PoolCommand(PoolCommandType.PrioritizePool, topPriorityPoolId));
            Start(minerList);
        }

        public void AsicDisable(IMinerBase miner, string deviceIds) => Device(miner, DeviceCommandType.AsicDisable, deviceIds);
        public void AsicEnable(IMinerBase miner, string deviceIds) => Device(miner, DeviceCommandType.AsicEnable, deviceIds);
        public void FpgaDisable(IMinerBase miner, string deviceIds) => Device(miner, DeviceCommandType.PgaDisable, deviceIds);
        public void FpgaEnable(IMinerBase miner, string deviceIds) => Device(miner, DeviceCommandType.PgaEnable, deviceIds);
        public void GpuClock(IMinerBase miner, string deviceIds, int valueMhz) => Device(miner, DeviceCommandType.GpuClock, deviceIds, valueMhz);
        public void GpuDisable(IMinerBase miner, string deviceIds) => Device(miner, DeviceCommandType.GpuDisable, deviceIds);
        public void GpuEnable(IMinerBase miner, string deviceIds) => Device(miner, DeviceCommandType.GpuEnable, deviceIds);
        public void GpuFanPercent(IMinerBase miner, string deviceIds, int valuePercent) => Device(miner, DeviceCommandType.GpuFanPercent, deviceIds, valuePercent);
        public void GpuIntensity(IMinerBase miner, string deviceIds, int value) => Device(miner, DeviceCommandType.GpuIntensity, deviceIds, value);
        public void GpuMemClock(IMinerBase miner, string deviceIds, int valueMhz) => Device(miner, DeviceCommandType.GpuMemClock, deviceIds, valueMhz);
        public void GpuReset(IMinerBase miner, string deviceIds) => Device(miner, DeviceCommandType.GpuReset, deviceIds);

        public void PoolAddGroup(List<MinerBase> minerList, int poolId) => Run(minerList, new PoolCommand(PoolCommandType.AddPoolGroup, poolId));
        public void PoolAddSingle(List<MinerBase> minerList, int poolId) => Run(minerList, new PoolCommand(PoolCommandType.AddPool, poolId));
        public void PoolSwitchToGroup(List<MinerBase> minerList, int poolId) => Run(minerList, new PoolCommand(PoolCommandType.SwitchToGroup, poolId));
        public void PoolSwitchToSingle(List<MinerBase> minerList, int poolId) => Run(minerList, new PoolCommand(PoolCommandType.SwitchToSingle, poolId));
        public void PoolSaveDefault(List<MinerBase> minerList) => Run(minerList, new PoolCommand { PoolCommandType = PoolCommandType.Save });
        public void PoolDisable(List<MinerBase> minerList, List<int> poolRuntimeIds) => Pools(minerList, PoolCommandType.DisablePool, poolRuntimeIds);
        public void PoolEnable(List<MinerBase> minerList, List<int> poolRuntimeIds) => Pools(minerList, PoolCommandType.EnablePool, poolRuntimeIds);
        public void PoolPrioritize(List<MinerBase> minerList, List<int> poolRuntimeIds) => Pools(minerList, PoolCommandType.PrioritizePool, poolRuntimeIds);
        public void PoolPriority(List<MinerBase> minerList, List<int> poolRuntimeIds, string prioOrder) => Pools(minerList, PoolCommandType.PoolPriority, poolRuntimeIds, prioOrder);
        public void PoolQuota(List<MinerBase> minerList, List<int> poolRuntimeIds, string quota) => Pools(minerList, PoolCommandType.PoolQuota, poolRuntimeIds, quota);
        public void PoolRemove(List<MinerBase> minerList, List<int> poolRuntimeIds) => Pools(minerList, PoolCommandType.RemovePool, poolRuntimeIds);

        public void RunBenchmark(IMinerBase miner, BenchmarkCommand benchmarkCommand)
        {
            ObjectContainer.Get<IMinerCS>().RunBenchmark(miner as MinerBase, benchmarkCommand, user, useAsync);
        }
    }
}
