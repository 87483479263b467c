/*
 * Pairs a group Id with lists of groups and miners as IdIntNameModel entries, both starting empty.
 */
using System.Collections.Generic;

namespace CaldeRia.Infrastructure.Cloud.WebModels.MinerGroups
{
    public class GroupInfoModel
    {
        public GroupInfoModel()
        {
        }

        public int Id { get; set; }
        public List<IdIntNameModel> Groups { get; set; } = new List<IdIntNameModel>();
        public List<IdIntNameModel> Miners { get; set; } = new List<IdIntNameModel>();
    }
}
