/*
 * Models a miner group by ID and name, holding its miners and child groups, and implements
 * ISharedMinerGroup.
 */
using CaldeRia.Infrastructure.Shared.Mining;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace CaldeRia.Infrastructure.Cloud.WebModels
{
    public class MinerGroupModel : ISharedMinerGroup
    {
        public MinerGroupModel()
        {
            // Only MinerList is created here, so GroupList stays null until set.
            MinerList = new List<MinerModel>();
        }

        [DataMember(Name = "id")]
        public int ID { get; set; }
        public string Name { get; set; }
        public List<MinerModel> MinerList { get; set; }
        public List<MinerGroupModel> GroupList { get; set; }
    }
}
