/*
 * Declares the miner operations a script can call. These include finding miners by name, host or
 * group, and starting, stopping and restarting them. It also covers raw API commands, Antminer
 * frequency, named per-miner variables, BTC profit estimates, firmware and autotune profiles,
 * network settings, and batched pause, resume and low-power actions. Most calls take an
 * IMinerBase, while the group lookups return the concrete MinerGroup and MinerBase types.
 */
using System.Collections.Generic;
using CaldeRia.Infrastructure.Components.Asic.Firmware;
using CaldeRia.Infrastructure.Contracts.Hosts;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.MinerGroup;
using CaldeRia.Infrastructure.Contracts.Status;

namespace CaldeRia.ScriptInterface
{
    public interface IMinerProvider
    {
        List<IMinerBase> GetAll();

        List<IMinerBase> GetAllForHost(IHost host);

        IMinerBase GetByName(string name);

        void Restart(IMinerBase miner);

        void Start(IMinerBase miner);

        /// <summary>
        /// Takes a pool id to place first when starting; IPoolProvider.Prioritize is the variant
        /// that takes a pool object for a miner.
        /// </summary>
        void StartAndPrioritize(IMinerBase miner, int topPriorityPoolId);

        void Stop(IMinerBase miner);

        void ApiCommand(IMinerBase miner, string command, string parameters);

        int AntminerGetFrequency(IMinerBase miner);

        bool AntminerSetFrequency(IMinerBase miner, string sshUsername, string sshPassword, int frequency);

        /// <summary>
        /// Variables are kept per miner under a name. The string and double forms are separate
        /// calls, and the StartsWith pair reads or removes every name that shares a prefix.
        /// </summary>
        string GetMinerVariable(IMinerBase miner, string name);

        void SetMinerVariable(IMinerBase miner, string name, string value);

        double GetMinerVariableDouble(IMinerBase miner, string name);

        void SetMinerVariableDouble(IMinerBase miner, string name, double value);

        List<string> GetVariablesStartsWith(IMinerBase miner, string nameStartsWith);

        void RemoveVariablesStartsWith(IMinerBase miner, string nameStartsWith);

        double CalculateBtcProfit(IMinerBase miner, double hashrate, double powerUsage);

        string GetCurrentFirmwareProfileName(IMinerBase miner);

        List<AutotuneInfo> LoadAutotuneProfiles(KnownHardware hardware, string fileContent);

        string GetParentMinerGroupName(IMinerBase miner);

        /// <summary>
        /// Applies one network configuration to every miner in the list; isStatic selects static
        /// addressing over the other mode.
        /// </summary>
        void SetNetwork(List<IMinerBase> minerList, bool isStatic, string ipAddressExpr, string netMask, string defaultGateway, string dnsServer);

        MinerGroup GetMinerGroupById(int groupId);

        MinerGroup GetMinerGroupByName(string groupDesc);

        /// <summary>
        /// Returns a HashSet of concrete MinerBase rather than IMinerBase, so a miner appears at
        /// most once.
        /// </summary>
        HashSet<MinerBase> GetMinerSetByGroupId(int groupId);

        /// <summary>
        /// The three batch calls share one shape: a miner list and two wait times, one applied per
        /// batch and one per miner.
        /// </summary>
        void PauseMining(List<IMinerBase> minerList, int waitTimePerBatch, int waitTimePerMiner);

        void ResumeMining(List<IMinerBase> minerList, int waitTimePerBatch, int waitTimePerMiner);

        void LowPowerMode(List<IMinerBase> minerList, int waitTimePerBatch, int waitTimePerMiner);

        bool IsExternalMiner(IMinerBase miner);

        List<IHost> GetAllHosts();
    }
}
