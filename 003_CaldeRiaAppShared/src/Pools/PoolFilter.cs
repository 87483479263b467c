/*
 * Static helpers that fetch pools from the collection managers and keep those passing an algorithm
 * filter. Single pools pass if the filter is a wildcard or their coin's algorithm passes it. Group
 * pools always drop predefined entries before filtering on their own AlgorithmFilter.
 */
using CaldeRia.App.Shared.CollectionManagers;
using CaldeRia.Infrastructure.Components.Currency;
using CaldeRia.Infrastructure.Contracts.Pool;
using System.Collections.Generic;
using System.Linq;
using GARVARO.Infrastructure;

namespace CaldeRia.App.Shared.Pools
{
    public class PoolFilter
    {
        public static List<SinglePool> GetFilteredSinglePoolList(AlgorithmList algorithmFilter, bool useTransaction, bool? includePredefined= null )
        {
            var filter = algorithmFilter;
            // Under a wildcard filter, pools with no coin are kept. Otherwise a null Coin excludes
            // the pool.
            var poolList = ObjectContainer.Get<ISinglePoolCM>().GetFilteredList(useTransaction, includePredefined).Where(d => filter.IsWildcardFilter()
            || (d.Coin != null && AlgorithmList.PassAlgorithmFilter(d.Coin.Algorithm, filter, true))).ToList();

            return poolList;

        }

        public static List<PoolBase> GetFilteredGroupPoolList(AlgorithmList algorithmFilter, bool useTransaction)
        {
            var filter = algorithmFilter;
            // Predefined groups are removed here regardless of the filter, whereas for single
            // pools this is left to includePredefined.
            var poolList = ObjectContainer.Get<IGroupPoolCM>().GetFilteredList(useTransaction).Where(d=>!d.IsPredefined).Where(d =>
           AlgorithmList.PassAlgorithmFilter(d.AlgorithmFilter, filter, true)).Cast<PoolBase>();

            return poolList.ToList();

        }
    }
}
