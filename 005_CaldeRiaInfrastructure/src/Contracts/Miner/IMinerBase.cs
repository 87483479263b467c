/*
 * Miner contract: ID and group ID; running, hashing and enabled states; a description; and
 * liveness and status lookups for a given ISinglePool.
 */
using CaldeRia.Infrastructure.Contracts.Pool;
using CaldeRia.Infrastructure.Contracts.Status;

namespace CaldeRia.Infrastructure.Contracts.Miner
{
    public interface IMinerBase
    {
        int ID { get; set; }
        bool IsRunningState { get; }
        bool IsHashingState { get; }
        bool IsPoolAlive(ISinglePool pool);
        string GetDescription();
        IPoolStatus GetPoolStatus(ISinglePool pool);
        bool IsClassic { get; }
        int GroupID { get; set; }
        bool Enabled { get; }
    }
}
