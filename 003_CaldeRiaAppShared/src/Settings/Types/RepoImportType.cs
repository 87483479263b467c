/*
 * Ways a repository import is applied: added to profit switching, to pools, or to managed miners.
 */
using CaldeRia.Infrastructure.Contracts.Pool;
using System;

namespace CaldeRia.App.Shared.Settings.Types
{
    [Serializable]
    public enum RepoImportType 
    {
        AddProfit = 0x00, 
        AddPools = 0x01,
        AddManaged = 0x02
    }
}
