/*
 * One miner group on the main page with its ID, name and the miners placed in it; MinerList starts
 * empty.
 */
using System.Collections.Generic;

namespace CaldeRia.Entities.WebModels
{
    public class MinerGroupModel
    {
        public MinerGroupModel()
        {
            this.MinerList = new List<MinerModel>();
        }

        public int ID { get; set; }
        public string Name { get; set; }
        public List<MinerModel> MinerList { get; set; }
    }
}
