/*
 * How miner filters combine: all must match, at least one must match, or filtering is off.
 */
using System;

namespace CaldeRia.App.Shared.Settings.MinerFilters
{
    [Serializable]
    public enum FilterMode
    {
        MatchAll = 0,
        MatchAtLeastOne = 1,
        Disabled = 2
    }
}
