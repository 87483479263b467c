/*
 * Groups the pools to add for one miner: MinerId names the miner, and AddPoolList holds the
 * entries, which the constructor creates empty so callers can append at once.
 */
using System.Collections.Generic;

namespace CaldeRia.Infrastructure.Cloud.WebModels
{
    public class MinerPoolListModel
    {
        private int _minerId;
        private List<AddPoolModel> _addPoolList;

        public MinerPoolListModel()
        {
            this.AddPoolList = new List<AddPoolModel>();
        }
        public int MinerId
        {
            get { return this._minerId; }
            set { this._minerId = value; }
        }
        public List<AddPoolModel> AddPoolList
        {
            get { return this._addPoolList; }
            set { this._addPoolList = value; }
        }
    }
}
