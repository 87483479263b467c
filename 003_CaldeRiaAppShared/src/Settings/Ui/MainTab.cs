/*
 * Main tab bit flags combine with OR, so each tab uses its own bit.
 */
using System;

namespace CaldeRia.App.Shared.Settings.Ui
{
    [Serializable]
    [Flags]
    public enum MainTab
    {
        None = 0x00,
        Dashboard = 0x01,
        Miner = 0x02,
        Coin = 0x04,
        OnlineServices = 0x08,
        Balance = 0x10
    }
}
