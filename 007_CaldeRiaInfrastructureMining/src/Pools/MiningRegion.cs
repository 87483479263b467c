/*
 * Regions a pool can be chosen for. All shares its value with None, and America and NorthAmerica
 * share theirs with USA, so these compare equal and turning one back into text may yield any of
 * the aliased names.
 */
using System;



namespace CaldeRia.Infrastructure.Mining.Pools
{
    [Serializable]
    public enum MiningRegion
    {
        None,
        Europe,
        USA,
        Asia,
        China,
        Japan,
        India,
        Brazil,
        USAWest,
        USAEast,
        EuropeWest,
        EuropeNorth,
        Germany,
        All = None,
        America = USA,
        NorthAmerica = USA,
    }
}
