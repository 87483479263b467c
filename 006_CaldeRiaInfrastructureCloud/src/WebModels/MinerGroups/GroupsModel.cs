/*
 * Wraps a list of GroupModel entries with optional metadata and a Slow flag; the constructor
 * starts GroupList empty, while MetaData stays null and Slow stays false until set.
 */
using System.Collections.Generic;

namespace CaldeRia.Infrastructure.Cloud.WebModels.MinerGroups
{
    public class GroupsModel
    {
        List<GroupModel> _groupList;
        MetadataModel _metaData;
        bool _slow;
        public GroupsModel()
        {
            GroupList = new List<GroupModel>();
        }

        public List<GroupModel> GroupList
        {
            get { return _groupList; }
            set { _groupList = value; }
        }

        public MetadataModel MetaData
        {
            get { return _metaData; }
            set { _metaData = value; }
        }

        public bool Slow
        {
            get { return _slow; }
            set { _slow = value; }
        }
    }
}
