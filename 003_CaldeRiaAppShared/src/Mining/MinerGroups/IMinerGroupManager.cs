/*
 * Declares the miner-group operations: finding a miner's heatmap group and group names, averaging
 * a group's hashrate over 24 hours, building miner sets and sorted miner lists, and periodic
 * heatmap and daily-stats work. TriggerMinerMoveGroup takes a MoveGroupEvent, the same type that
 * RequestMinerMoveGroup carries.
 */
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.MinerGroup;
using CaldeRia.Infrastructure.Contracts.Pool;
using System;
using System.Collections.Generic;


namespace CaldeRia.App.Shared.Mining.MinerGroups
{
    public interface IMinerGroupManager
    {
        event EventHandler<MoveGroupEvent> RequestMinerMoveGroup;

        MinerGroup FindHeatMapForMiner(int minerId);
        double Get24hAvgHash(int groupId);
        HashSet<MinerGroup> GetAllLinkedVirtual(List<MinerGroup> allVirtualList, HashSet<MinerGroup> selectedVirtualSet);
        List<MinerGroupStructure> GetGroupStructure();
        List<MinerBase> GetHeatmapMinersNotAdded(MinerGroup minerGroup, bool noActiveCheck = false);
        void GetMinerGroupNames(MinerBase miner, out string groupName, out string subGroupName);
        /// <summary>
        /// Both overloads build a MinerSet, and their trailing dictionary and list parameters
        /// default to null, so callers may leave them out.
        /// </summary>
        MinerSet GetMinerSet(int minerGroupId, Dictionary<int, MinerBase> minersDict = null);
        MinerSet GetMinerSet(List<int> selectedGroups, List<int> selectedMiners, List<MinerBase> minerList = null, 
            Dictionary<int, MinerBase> minersDict = null);
        string GetParentMinerGroupName(MinerBase miner);
        List<MinerBase> GetSortedMinerList(List<MinerBase> inputList);
        bool HasAnyGroupWithHeatmap();
        void PossibleAutoAddMinersToHeatmap();
        void PossibleUpdateDailyStats();


        void TriggerMinerMoveGroup(MoveGroupEvent moveEvent);
    }
}
