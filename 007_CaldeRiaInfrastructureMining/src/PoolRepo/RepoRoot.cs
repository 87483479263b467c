using System.Collections.Generic;

namespace CaldeRia.Infrastructure.Mining.PoolRepo
{
    /// <summary>
    /// The pool repository: the pool providers and the coins each of them serves, as read from
    /// its JSON document.
    /// </summary>
    public class RepoRoot
    {
        public List<RepoProvider> Providers { get; set; } = new List<RepoProvider>();
    }
}
