/*
 * Collects per-miner pool lists; the constructor creates MinerPoolList empty, so entries can be
 * added without a null check.
 */
using System.Collections.Generic;

namespace CaldeRia.Infrastructure.Cloud.WebModels
{
    public class PoolListModel
    {
        private List<MinerPoolListModel> _minerPoolList;

        public PoolListModel()
        {
            this.MinerPoolList = new List<MinerPoolListModel>();
        }
        public List<MinerPoolListModel> MinerPoolList
        {
            get { return this._minerPoolList; }
            set { this._minerPoolList = value; }
        }
    }
}
