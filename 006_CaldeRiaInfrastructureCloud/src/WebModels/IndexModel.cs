/*
 * Holds the data for a miner-group index view. It carries the 5-second hashrate text, permission
 * flags, manual actions, real and virtual groups, a total row, a group sort order and metadata.
 */
using System.Collections.Generic;
using CaldeRia.Infrastructure.Cloud.WebModels.MinerGroups;

namespace CaldeRia.Infrastructure.Cloud.WebModels
{
    public class IndexModel
    {
        /// <summary>
        /// All four lists start empty, so callers can add to them at once, while Total and MetaData
        /// stay null until assigned.
        /// </summary>
        public IndexModel()
        {
            GroupList = new List<MinerGroupModel>();
            GroupSortList = new List<int>();
            VirtualGroupList = new List<GroupModel>();
            ManualActionList = new List<ManualActionModel>();
        }

        public string TotalHashrate5s { get; set; }
        public bool CanManualAction { get; set; }
        public bool CanMove { get; set; }
        public bool HasPoolOperations { get; set; }
        public List<ManualActionModel> ManualActionList { get; set; }
        public List<MinerGroupModel> GroupList { get; set; }
        public List<GroupModel> VirtualGroupList { get; set; }
        public GroupModel Total { get; set; }
        public List<int> GroupSortList { get; set; }
        public MetadataModel MetaData { get; set; }
    }
}
