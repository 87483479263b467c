using System.Linq;
using CaldeRia.Infrastructure.Cloud.WebModels.Pools;
using CaldeRia.Infrastructure.Contracts.Pool;

namespace CaldeRia.App.Shared.WebModels
{
    /// <summary>
    /// A pool group as the web sends it to be added or changed: its pools with priority and quota.
    /// </summary>
    public class GroupPoolModelProvider : GroupPoolModel, IReconstructor<GroupPool>
    {
        public void ReconstructTo(ref GroupPool obj)
        {
            obj.Description = Description;
            obj.PoolMapList = Pools.Select(p => new PoolMapping(p.PoolId, p.Priority, p.Quota)).ToList();
        }
    }
}
