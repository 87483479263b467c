/*
 * Holds automatically added pools, with adding, listing, full cleanup, and cleanup of the match
 * for one pool status and a preferred miner.
 */
using CaldeRia.Infrastructure.Contracts.Pool;
using System.Collections.Generic;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.Status;


namespace CaldeRia.App.Shared.Pools
{
    public interface IAutoPoolManager
    {
        void Add(SinglePool pool);
        List<SinglePool> GetAutoPoolListCopy();
        void TotalCleanup();
        void CleanAutoPoolMatch(PoolStatus poolStatus, MinerBase preferMiner);
    }
}
