/*
 * Read access to miners: a count, all miners, cloud miners, the current working list, and single
 * lookups by id, cloud id or MAC address. GetById and GetCurrentById are separate lookups.
 */
using CaldeRia.Infrastructure.Contracts.Miner;
using System.Collections.Generic;

namespace CaldeRia.App.Shared.Mining
{
    public interface IMinerCollection
    {
        int Count();
        List<MinerBase> GetAllCloudMiners();
        List<MinerBase> GetAllCurrentWorkingMinerList();
        List<MinerBase> GetAllMiners();
        MinerBase GetByCloudId(string cloudId);
        MinerBase GetById(int minerId);
        MinerBase GetCurrentById(int minerId);
        MinerBase GetByMacAddress(string macAddress);
    }
}
