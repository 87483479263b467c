/*
 * Miner type UI filter: all miners, or ASICs only.
 */
using System;

namespace CaldeRia.App.Shared.Settings.Ui
{
    [Serializable]
    public enum MinerTypeUiMode
    {
        All = 0, 
        AsicOnly = 1, 
    }
}
