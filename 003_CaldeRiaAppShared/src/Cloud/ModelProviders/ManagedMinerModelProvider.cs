using System.Collections.Generic;
using CaldeRia.Infrastructure.Cloud.WebModels.MinerConfig;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.Pool;

namespace CaldeRia.App.Shared.WebModels
{
    /// <summary>
    /// A managed miner, or a managed template, as the web sends it to be added or changed: its host,
    /// pool, mining software and algorithm.
    /// </summary>
    public class ManagedMinerModelProvider : ManagedMinerModel, IReconstructor<ManagedMiner>
    {
        public void ReconstructTo(ref ManagedMiner obj)
        {
            obj.Description = Description;
            obj.HostId = HostId;
            obj.IsProfitMiner = IsProfitMiner;
            obj.PoolType = IsPoolGroup ? PoolType.Group : PoolType.Single;
            obj.PoolId = PoolId;
            obj.CommandLineParams = CommandLineParams;
            obj.EngineType = SoftwareType;
            obj.EngineSettings.AutoDownload = SoftwareAutoDownload;
            obj.EngineSettings.EnginePath = SoftwarePath;
            obj.EngineSettings.Algorithm = Algorithm;
            obj.DualAlgorithm = DualAlgorithm;
            obj.TagList = new List<int>(TagList ?? new List<int>());
            obj.ProfitProfileId = ProfitProfileId;
            obj.UserNotes = UserNotes;
            obj.GroupID = GroupId ?? 0;
        }
    }
}
