/*
 * Collection manager for predefined PoolService entries, with an explicit AddNew for a single
 * service.
 */
using CaldeRia.Infrastructure.Entities;
using CaldeRia.Infrastructure.Mining.Pools;

namespace CaldeRia.App.Shared.CollectionManagers
{
    public interface IPredefinedPoolServiceCM : ICollectionManager<PoolService>
    {
        void AddNew(PoolService ps);
    }
}
