/*
 * Collection manager for GroupPool entities with one extra filtered list query, whose
 * useTransaction flag the caller must supply.
 */
using CaldeRia.Infrastructure.Contracts.Pool;
using CaldeRia.Infrastructure.Entities;
using System.Collections.Generic;

namespace CaldeRia.App.Shared.CollectionManagers
{
    public interface IGroupPoolCM : ICollectionManager<GroupPool>
    {
        List<GroupPool> GetFilteredList(bool useTransaction);
    }
}
