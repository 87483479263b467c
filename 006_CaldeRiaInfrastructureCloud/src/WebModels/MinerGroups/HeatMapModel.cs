/*
 * Describes one heat map: its identity, path, grid size and layout flags, plus a grid of miner
 * cells (Map) and a grid of group cells (Groups), each stored as a list of rows. ContainsGroup
 * reports whether a group id appears anywhere in Groups. No constructor creates the lists, so
 * every list property starts null.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace CaldeRia.Infrastructure.Cloud.WebModels.MinerGroups
{
    public class HeatMapModel
    {
        int _id;
        string _name;
        List<IdIntNameModel> _path;
        int _columns;
        int _rows;
        bool _rowsFromTop;
        bool _showHeader;
        bool _isFolderView;
        /// <summary>
        /// Active is nullable and so has three states: true, false, or null when unset.
        /// </summary>
        bool? _active;

        bool _slow;

        MetadataModel _metaData;

        /// <summary>
        /// Map and Groups are jagged: each inner list is one row, and the type does not force rows
        /// to be of equal length.
        /// </summary>
        List<List<HeatMapMinerModel>> _map;
        List<List<HeatMapGroupModel>> _groups;
        List<string> _expressions;

        [DataMember(Name = "id")]
        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public List<IdIntNameModel> Path
        {
            get { return _path; }
            set { _path = value; }
        }

        public int Columns
        {
            get { return _columns; }
            set { _columns = value; }
        }

        public int Rows
        {
            get { return _rows; }
            set { _rows = value; }
        }
        public bool RowsFromTop
        {
            get { return _rowsFromTop; }
            set { _rowsFromTop = value; }
        }

        public bool ShowHeader
        {
            get { return _showHeader; }
            set { _showHeader = value; }
        }

        public bool IsFolderView
        {
            get { return _isFolderView; }
            set { _isFolderView = value; }
        }
        public bool? Active
        {
            get { return _active; }
            set { _active = value; }
        }

        public bool Slow
        {
            get { return _slow; }
            set { _slow = value; }
        }

        public MetadataModel MetaData
        {
            get { return _metaData; }
            set { _metaData = value; }
        }

        public List<List<HeatMapMinerModel>> Map
        {
            get { return _map; }
            set { _map = value; }
        }

        public List<List<HeatMapGroupModel>> Groups
        {
            get { return _groups; }
            set { _groups = value; }
        }

        public List<string> Expressions
        {
            get { return _expressions; }
            set { _expressions = value; }
        }

        /// <summary>
        /// Returns false when Groups is null, skips null rows, and stops at the first row holding a
        /// cell with the id. With rows [{Id 3}], null, [{Id 7}]: id 7 skips the null row and
        /// returns true in the third row, while id 5 checks every row and returns false. A null
        /// cell inside a row throws when its Id is read.
        /// </summary>
        public bool ContainsGroup(int groupId)
        {

            if (Groups == null) return false;

            foreach (var row in Groups)
            {
                if (row != null)
                {
                    if (row.Exists(x => x.Id == groupId)) return true;
                }
            }

            return false;
        }
    }
}
