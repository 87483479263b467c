/*
 * Collection manager for SinglePool entities, with operations to reconstruct predefined pools and
 * match them against stored ones.
 */
using CaldeRia.Infrastructure.Contracts.Pool;
using CaldeRia.Infrastructure.Entities;
using System.Collections.Generic;

namespace CaldeRia.App.Shared.CollectionManagers
{
    public interface ISinglePoolCM: ICollectionManager<SinglePool>
    {
        /// <summary>
        /// includePredefined is a nullable bool that defaults to null, so it has three states
        /// rather than two.
        /// </summary>
        List<SinglePool> GetFilteredList(bool useTransaction, bool? includePredefined = null);
        SinglePool GetExistingPoolByDefined(SinglePool definedPool);
        /// <summary>
        /// performCleanup defaults to false.
        /// </summary>
        void ReconstructPredefined(bool performCleanup = false);
        SinglePool CreateCommitItem(SinglePool pool);
    }
}
