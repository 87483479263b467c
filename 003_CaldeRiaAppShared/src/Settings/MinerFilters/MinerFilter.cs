using System;

namespace CaldeRia.App.Shared.Settings.MinerFilters
{
    /// <summary>
    /// One entry of a miner filter: the miner property it looks at.
    /// </summary>
    [Serializable]
    public class MinerFilter
    {
        public FilterPropertyType PropertyType { get; set; }
    }
}
