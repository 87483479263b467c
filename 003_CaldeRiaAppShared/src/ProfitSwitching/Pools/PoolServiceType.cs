/*
 * Pool service kinds; the enum is serializable, so stored values must keep their numbers.
 */
using System;

namespace CaldeRia.App.Shared.ProfitSwitching.Pools
{
    [Serializable]
    public enum PoolServiceType
    {
        UserDefined = 0,
        MultiCoinPool = 1,
        SingleCoinPool = 2,
    }
}
