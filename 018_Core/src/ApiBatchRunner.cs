using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.Status;
using CaldeRia.Service.Core.Components;
using GARVARO.Infrastructure;

/// <summary>
/// Queries asked for outside the regular interval: after a command changed some of a miner's
/// devices, the miner's status is read on the next pass of the status loop.
/// </summary>
internal sealed class ApiBatchRunner
{
    private readonly ConcurrentDictionary<int, List<int>> scheduledDevices = new ConcurrentDictionary<int, List<int>>();

    public void Initialize()
    {
        scheduledDevices.Clear();
    }

    public void StartControlling(int minerId, List<int> affectedDeviceIds)
    {
        MinerBase miner = Singleton<CoreContext>.Instance.MinerController.GetAllMiners().Find(candidate => candidate.ID == minerId);
        if (miner == null)
        {
            return;
        }
        scheduledDevices[minerId] = affectedDeviceIds ?? new List<int>();
        // Due at once: the status loop queries a miner whose last update is older than its
        // interval.
        miner.LastStatusUpdateUtc = DateTime.MinValue;
    }

    /// <summary>
    /// The scheduled query of the miner is done once its devices were read.
    /// </summary>
    public void ProcessGpu(MinerBase miner, ref StatusUpdate status)
    {
        List<int> deviceIds;
        if (status.DeviceStatusList != null && scheduledDevices.TryRemove(miner.ID, out deviceIds))
        {
            Logger.LogInfo(miner + " scheduled query read " + status.DeviceStatusList.Count + " devices, " + deviceIds.Count + " changed");
        }
    }
}
