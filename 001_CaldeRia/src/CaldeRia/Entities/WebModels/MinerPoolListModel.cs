/*
 * Lists the pools a user could add to one miner: entries from the single pool list, then entries
 * from the full pool list, both filtered by the miner's algorithm filter. Each entry is tagged
 * with a type label from the string table. An unknown miner leaves the list empty.
 */
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.Pool;
using System;
using System.Collections.Generic;

namespace CaldeRia.Entities.WebModels
{
    public class MinerPoolListModel
    {
        public MinerPoolListModel()
        {
            this.AddPoolList = new List<AddPoolModel>();
        }

        public List<AddPoolModel> AddPoolList { get; set; }

        public void PopulateAddPoolList(int id)
        {
            var miner = MinerApplication.GetInstance().GetMinerManager().GetMiner(id);

            if (miner != null)
            {
                var poolListSingle = PoolListHelper.GetSinglePoolList(miner.GetAlgorithmFilter());
                var poolList = PoolListHelper.GetPoolList(miner.GetAlgorithmFilter());

                // Entries are appended in this order, so single-list pools come first. A pool
                // present in both lists appears twice with different type labels.
                poolListSingle.ForEach(item =>
                {
                    this.AddPoolList.Add(new AddPoolModel()
                    {
                        Name = item.GetDescription(false, true),
                        Id = item.ID.ToString(),
                        Type = StringTable.Get(-119954535)
                    });
                });

                poolList.ForEach(item =>
                {
                    this.AddPoolList.Add(new AddPoolModel()
                    {
                        Name = item.GetDescription(false, true),
                        Id = item.ID.ToString(),
                        Type = StringTable.Get(-119956498)
                    });
                });
            }
        }
    }
}
