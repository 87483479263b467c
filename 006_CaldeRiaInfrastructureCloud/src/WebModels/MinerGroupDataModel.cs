/*
 * Carries a miner group's editable data: a nullable ID, parent group, name, notes, a virtual flag
 * and the IDs of the miners, groups and virtual groups it includes.
 */
using CaldeRia.Infrastructure.Cloud.CommandModels;
using System;
using System.Collections.Generic;

namespace CaldeRia.Infrastructure.Cloud.WebModels
{
    public class MinerGroupDataModel : IWebParam
    {
        public MinerGroupDataModel()
        {
        }

        public Nullable<int> ID { get; set; }
        public int ParentGroupId { get; set; }
        public string Name { get; set; }
        public string Notes { get; set; }
        public bool IsVirtual { get; set; }
        /// <summary>
        /// Initializers make the three ID lists empty rather than null.
        /// </summary>
        public List<int> IncludedMiners { get; set; } = new List<int>();
        public List<int> IncludedGroups { get; set; } = new List<int>();
        public List<int> IncludedVirtualGroups { get; set; } = new List<int>();
    }
}
