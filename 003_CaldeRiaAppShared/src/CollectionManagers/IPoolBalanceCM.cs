/*
 * Collection manager for PoolBalance entities, with an extra operation that reconstructs generated
 * balances.
 */
using CaldeRia.Infrastructure.Components.PoolBalances;
using CaldeRia.Infrastructure.Entities;

namespace CaldeRia.App.Shared.CollectionManagers
{
    public interface IPoolBalanceCM : ICollectionManager<PoolBalance>
    {
        void ReconstructGenerated();
    }
}
