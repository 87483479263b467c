/*
 * Contract for a pool group with a settable ID, a description and a concurrent map of runtime ids.
 */
using System.Collections.Concurrent;

namespace CaldeRia.Infrastructure.Contracts.Pool
{
    public interface IGroupPool
    {
        int ID { get; set; }
        string GetDescription();
        ConcurrentDictionary<int, int> PoolRuntimeIds { get; }
    }
}
