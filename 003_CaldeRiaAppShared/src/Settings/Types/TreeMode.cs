/*
 * Miner tree layout choices, full, compact or tile, as serializable values.
 */
using System;

namespace CaldeRia.App.Shared.Settings.Types
{
    [Serializable]
    public enum TreeMode 
    {
        Full = 0x00,
        Compact = 0x01, 
        Tile = 0x02,
    }
}
