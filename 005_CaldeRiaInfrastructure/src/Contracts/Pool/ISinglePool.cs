/*
 * Contract for a single pool, shaped like the group contract but also exposing a URL.
 */
using System.Collections.Concurrent;

namespace CaldeRia.Infrastructure.Contracts.Pool
{
    public interface ISinglePool
    {
        int ID { get; set; }
        string GetDescription();
        string GetUrl();
        ConcurrentDictionary<int, int> PoolRuntimeIds { get; }
    }
}
