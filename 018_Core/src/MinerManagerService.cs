using System.Collections.Generic;
using System.Linq;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Service.Core.Components;
using GARVARO.Infrastructure;

/// <summary>
/// What the engines and the service's stop ask of the miner manager.
/// </summary>
internal sealed partial class MinerManager
{
    /// <summary>
    /// Reads the miner's status now instead of at its next interval.
    /// </summary>
    public void ProcessMiner(MinerBase miner)
    {
        Singleton<CoreContext>.Instance.GetStatusMonitor().UpdateMinerStatus(miner);
    }

    /// <summary>
    /// Stops and drops the miner when its id is not among the enabled ones.
    /// </summary>
    public void DeleteWhenDisabled(int id, List<int> idList)
    {
        MinerHandle handle;
        if (idList != null && !idList.Contains(id) && managers.TryGetValue(id, out handle))
        {
            DoRemoveMiner(handle.GetBaseMiner());
        }
    }

    /// <summary>
    /// Stops every running miner when the service stops.
    /// </summary>
    public void StopAll()
    {
        foreach (MinerHandle handle in managers.Values.ToList())
        {
            ManagedMiner miner = handle.GetBaseMiner();
            if (handle.IsRunning())
            {
                DoStopMiner(miner, true);
            }
        }
    }
}
