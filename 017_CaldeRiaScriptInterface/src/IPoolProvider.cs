/*
 * Declares pool operations for scripts: assigning a group or single pool to a miner, comparing two
 * pools, and finding the active or named pool. It also covers setting priority and reading a
 * pool's daily revenue and algorithm.
 */
using System.Collections.Generic;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.Pool;

namespace CaldeRia.ScriptInterface
{
    public interface IPoolProvider
    {
        void ChangeGroup(IMinerBase miner, IGroupPool pool);

        void ChangeSingle(IMinerBase miner, ISinglePool pool);

        bool Compare(ISinglePool pool1, ISinglePool pool2);

        ISinglePool GetActive(IMinerBase miner);

        ISinglePool GetByName(string name);

        void Prioritize(IMinerBase miner, ISinglePool pool);

        double GetPoolRevenuePerDay(ISinglePool pool, double referenceHashrate = 1000000);

        string GetPoolAlgorithm(ISinglePool pool);

        List<ISinglePool> GetStaticPoolList(IMinerBase miner);

        /// <summary>
        /// Takes a full list of pools, whereas Prioritize takes a single pool.
        /// </summary>
        void SetPriority(IMinerBase miner, List<ISinglePool> poolList);
    }
}
