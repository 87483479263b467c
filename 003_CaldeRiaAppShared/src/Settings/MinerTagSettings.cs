using System;
using System.Collections.Generic;

namespace CaldeRia.App.Shared.Settings
{
    /// <summary>
    /// Tag filter of the miner list: the tag ids to filter by, whether a miner must carry all of
    /// them, and whether the filter is inverted.
    /// </summary>
    [Serializable]
    public sealed class MinerTagSettings
    {
        public List<int> Filter = new List<int>();
        public bool FilterInverted;
        public bool FilterMatchAll;
    }
}
