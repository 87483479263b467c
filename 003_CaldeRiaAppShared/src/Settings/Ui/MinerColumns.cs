/*
 * Miner grid column bit flags give each column one bit, so a combined value such as 0x05 means
 * Description and Status.
 */
using System;

namespace CaldeRia.App.Shared.Settings.Ui
{
    [Serializable]
    [Flags]
    public enum MinerColumns
    {
        None = 0x00,
        Description = 0x01,
        Tags = 0x02,
        Status = 0x04,
        Progress = 0x08,
        Performance = 0x10,
        Coin = 0x20,
        Information = 0x40,
    }
}
