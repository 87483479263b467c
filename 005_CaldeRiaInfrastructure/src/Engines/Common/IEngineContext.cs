using System.Collections.Generic;
using CaldeRia.Infrastructure.Contracts.Commands;
using CaldeRia.Infrastructure.Contracts.GPU;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.Pool;
using CaldeRia.Infrastructure.Engines.Common.Integration;
using CaldeRia.Infrastructure.SimpleApi;

namespace CaldeRia.Infrastructure.Engines.Common
{
    /// <summary>
    /// What the engines get from the program that hosts them: pools, the machine's status,
    /// OpenCL ids, the credentials to reach a miner, and a place to queue commands.
    /// </summary>
    public interface IEngineContext
    {
        void AddPreparedCommand(CommandBase command);

        IApiIntegrationManager CreateApiIntegrationManager(ApiIntegration apiIntegration, MinerBase miner, string context = null);

        List<GroupPool> GetGroupPoolList();

        List<SinglePool> GetSinglePoolList();

        void ProcessMiner(MinerBase miner);

        void DeleteWhenDisabled(int id, List<int> idList);

        CaldeRia.Infrastructure.Contracts.Status.System.SystemStatus GetSystemStatus(ManagedMiner managedMiner = null);

        int GetOpenClPlatformId(GpuVendor vendor);

        int GetSshConnectionTimeout();

        string GetEffectiveUsername(string username, MinerBase miner);

        string GetEffectivePassword(string password, MinerBase miner);

        string GetEffectiveWebUsername(string username, MinerBase miner);

        string GetEffectiveWebPassword(string password, MinerBase miner);

        bool ExtendedMonitoringAndMac { get; }

        string CreateMiningLogBackup(string miningLogPath);
    }
}
