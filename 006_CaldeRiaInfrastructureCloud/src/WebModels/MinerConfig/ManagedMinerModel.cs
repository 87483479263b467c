/*
 * Describes the settings of one managed miner: host and pool IDs, profit and pool-group flags,
 * command-line parameters, software download and path, algorithms, tags, profit profile, notes and
 * group.
 */
using CaldeRia.Infrastructure.Cloud.CommandModels;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace CaldeRia.Infrastructure.Cloud.WebModels.MinerConfig
{
    public class ManagedMinerModel : IWebParam
    {
        /// <summary>
        /// TagList starts empty. ID and GroupId are nullable, while HostId, PoolId and
        /// ProfitProfileId default to 0.
        /// </summary>
        public ManagedMinerModel()
        {
            TagList = new List<int>();
        }

        [DataMember(Name = "id")]
        public Nullable<int> ID { get; set; }
        public string Description { get; set; }
        public int HostId { get; set; }
        public bool IsProfitMiner { get; set; }
        public bool IsPoolGroup { get; set; }
        public int PoolId { get; set; }
        public string CommandLineParams { get; set; }
        public bool SoftwareAutoDownload { get; set; }
        public string SoftwareType { get; set; }
        public string SoftwarePath { get; set; }
        public string Algorithm { get; set; }
        public string DualAlgorithm { get; set; }
        public List<int> TagList { get; set; }
        public int ProfitProfileId { get; set; }
        public string UserNotes { get; set; }
        public Nullable<int> GroupId { get; set; }
    }
}
