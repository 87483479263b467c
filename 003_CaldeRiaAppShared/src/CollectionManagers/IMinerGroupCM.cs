/*
 * Collection manager for MinerGroup entities that keeps separate queries for standard, virtual and
 * heat-map groups.
 */
using CaldeRia.Infrastructure.Contracts.MinerGroup;
using CaldeRia.Infrastructure.Entities;
using System.Collections.Generic;

namespace CaldeRia.App.Shared.CollectionManagers
{
    public interface IMinerGroupCM: ICollectionManager<MinerGroup>
    {
        MinerGroup CreateNewStdGroupItem();
        List<MinerGroup> GetStandardAll();
        /// <summary>
        /// fromTransaction is optional and defaults to false.
        /// </summary>
        List<MinerGroup> GetVirtualAll(bool fromTransaction = false);
        List<MinerGroup> GetHeatMapsAll();
        int GetStandardCount();
    }
}
