/*
 * Status-based miner list filters; the enum is serializable, so each name keeps its number, for
 * example ShowDisabled stays 5.
 */
using System;

namespace CaldeRia.App.Shared.Settings.MinerFilters
{
    [Serializable]
    public enum StatusFilterType
    {
        ShowAll = 0,
        ShowOnlyOffline = 1,
        ShowOnlyNotHashing = 2,
        ShowAllEnabled = 3, 
        ShowOnlyStopped = 4, 
        ShowDisabled = 5
    }
}
