/*
 * A filter set: its combining mode and the list of filters.
 */
using System.Collections.Generic;

namespace CaldeRia.App.Shared.Settings.MinerFilters
{
    public interface IMinerFilter
    {
        FilterMode FilterMode { get; set; }
        List<MinerFilter> FilterList { get; set; }
    }
}
