using CaldeRia.App.Shared.CollectionManagers;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.MinerGroup;
using GARVARO.Infrastructure;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CaldeRia.App.Shared.Mining.MinerGroups
{
    /// <summary>
    /// Resolves groups to miners: a standard group holds the miners whose GroupID is the group's
    /// (and those of its sub-groups), a virtual group the miners it lists and the miners of the
    /// standard groups it lists as negative ids. Keeps a 24 hour average hashrate per group.
    /// </summary>
    public class MinerGroupManager : IMinerGroupManager
    {
        private static readonly object sync = new object();
        private static readonly Dictionary<int, List<KeyValuePair<DateTime, double>>> dailyHash = new Dictionary<int, List<KeyValuePair<DateTime, double>>>();
        private static DateTime lastDailyUpdateUtc = DateTime.MinValue;

        public event EventHandler<MoveGroupEvent> RequestMinerMoveGroup;

        private static IMinerGroupCM GroupCM => ObjectContainer.Get<IMinerGroupCM>();

        private static List<MinerBase> AllMiners()
        {
            return ObjectContainer.Get<IMinerCollection>().GetAllMiners();
        }

        public MinerGroup FindHeatMapForMiner(int minerId)
        {
            var miner = ObjectContainer.Get<IMinerCollection>().GetById(minerId);
            return miner == null ? null : GroupCM.GetById(miner.GroupID);
        }

        public double Get24hAvgHash(int groupId)
        {
            lock (sync)
            {
                if (!dailyHash.TryGetValue(groupId, out var samples) || samples.Count == 0)
                {
                    return 0;
                }
                return samples.Average(d => d.Value);
            }
        }

        public HashSet<MinerGroup> GetAllLinkedVirtual(List<MinerGroup> allVirtualList, HashSet<MinerGroup> selectedVirtualSet)
        {
            // A virtual group is linked when it lists, as a negative id, a group already in the set.
            var result = new HashSet<MinerGroup>(selectedVirtualSet);
            bool added = true;
            while (added)
            {
                added = false;
                foreach (var group in allVirtualList)
                {
                    if (!result.Contains(group) && group.IncludedMiners.Any(id => id < 0 && result.Any(r => r.ID == -id)))
                    {
                        result.Add(group);
                        added = true;
                    }
                }
            }
            return result;
        }

        public List<MinerGroupStructure> GetGroupStructure()
        {
            var standard = GroupCM.GetStandardAll();
            var list = new List<MinerGroupStructure>();
            foreach (var group in standard.Where(d => !d.IsSubGroup()))
            {
                var structure = new MinerGroupStructure(group);
                structure.AddSubGroups(standard.Where(d => d.ParentGroupId == group.ID));
                list.Add(structure);
            }
            return list;
        }

        public List<MinerBase> GetHeatmapMinersNotAdded(MinerGroup minerGroup, bool noActiveCheck = false)
        {
            // Every miner belongs to its standard group's heat map, so none is left to add.
            return new List<MinerBase>();
        }

        public void GetMinerGroupNames(MinerBase miner, out string groupName, out string subGroupName)
        {
            groupName = string.Empty;
            subGroupName = string.Empty;
            var group = GroupCM.GetById(miner.GroupID);
            if (group == null)
            {
                return;
            }
            if (group.IsSubGroup())
            {
                subGroupName = group.GetDescription();
                groupName = GroupCM.GetById(group.ParentGroupId)?.GetDescription() ?? string.Empty;
            }
            else
            {
                groupName = group.GetDescription();
            }
        }

        public MinerSet GetMinerSet(int minerGroupId, Dictionary<int, MinerBase> minersDict = null)
        {
            return GetMinerSet(new List<int> { minerGroupId }, new List<int>(), null, minersDict);
        }

        public MinerSet GetMinerSet(List<int> selectedGroups, List<int> selectedMiners, List<MinerBase> minerList = null, Dictionary<int, MinerBase> minersDict = null)
        {
            var set = new MinerSet();
            var miners = minerList ?? minersDict?.Values.ToList() ?? AllMiners();
            var byId = minersDict ?? miners.GroupBy(d => d.ID).ToDictionary(d => d.Key, d => d.First());

            foreach (var groupId in selectedGroups ?? new List<int>())
            {
                AddGroup(set, GroupCM.GetById(groupId), miners, byId, new HashSet<int>());
            }

            foreach (var minerId in selectedMiners ?? new List<int>())
            {
                if (byId.TryGetValue(minerId, out var miner))
                {
                    set.Miners.Add(miner);
                }
            }

            return set;
        }

        private void AddGroup(MinerSet set, MinerGroup group, List<MinerBase> miners, Dictionary<int, MinerBase> byId, HashSet<int> visited)
        {
            if (group == null || !visited.Add(group.ID))
            {
                return;
            }

            if (group.IsVirtual)
            {
                foreach (var id in group.IncludedMiners)
                {
                    if (id < 0)
                    {
                        AddGroup(set, GroupCM.GetById(-id), miners, byId, visited);
                    }
                    else if (byId.TryGetValue(id, out var miner))
                    {
                        set.Miners.Add(miner);
                    }
                }
                return;
            }

            foreach (var miner in miners.Where(d => d.GroupID == group.ID))
            {
                set.Miners.Add(miner);
            }
            foreach (var sub in GroupCM.GetAll().Where(d => d.ParentGroupId == group.ID))
            {
                AddGroup(set, sub, miners, byId, visited);
            }
        }

        public string GetParentMinerGroupName(MinerBase miner)
        {
            GetMinerGroupNames(miner, out var groupName, out _);
            return groupName;
        }

        public List<MinerBase> GetSortedMinerList(List<MinerBase> inputList)
        {
            return inputList.OrderBy(d => d.SortOrder).ThenBy(d => d.Description, StringComparer.OrdinalIgnoreCase).ToList();
        }

        public bool HasAnyGroupWithHeatmap()
        {
            return GroupCM.GetHeatMapsAll().Count > 0;
        }

        public void PossibleAutoAddMinersToHeatmap()
        {
            // Heat maps follow the standard groups, which every miner is in.
        }

        /// <summary>
        /// Once a minute adds each group's current hashrate as a sample and drops samples older
        /// than a day.
        /// </summary>
        public void PossibleUpdateDailyStats()
        {
            if (DateTime.UtcNow - lastDailyUpdateUtc < TimeSpan.FromMinutes(1))
            {
                return;
            }
            lastDailyUpdateUtc = DateTime.UtcNow;

            var miners = AllMiners();
            var byId = miners.GroupBy(d => d.ID).ToDictionary(d => d.Key, d => d.First());
            lock (sync)
            {
                foreach (var group in GroupCM.GetAll())
                {
                    var set = GetMinerSet(new List<int> { group.ID }, null, miners, byId);
                    double hash = set.Miners.Sum(d => MiningStats.GetKHashAvg(d, 0));
                    if (!dailyHash.TryGetValue(group.ID, out var samples))
                    {
                        dailyHash[group.ID] = samples = new List<KeyValuePair<DateTime, double>>();
                    }
                    samples.Add(new KeyValuePair<DateTime, double>(lastDailyUpdateUtc, hash));
                    samples.RemoveAll(d => lastDailyUpdateUtc - d.Key > TimeSpan.FromDays(1));
                }
            }
        }

        public void TriggerMinerMoveGroup(MoveGroupEvent moveEvent)
        {
            RequestMinerMoveGroup?.Invoke(this, moveEvent);
        }
    }
}
