/*
 * Describes the settings of one external miner. It covers host, software, algorithms, tags, a
 * worker-name suffix, profit switching, notes, MAC address, cloud and proxy links, and group.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using CaldeRia.Infrastructure.Cloud.CommandModels;

namespace CaldeRia.Infrastructure.Cloud.WebModels.MinerConfig
{
    public class ExternalMinerModel : IWebParam
    {
        /// <summary>
        /// TagList starts empty, while the other reference and nullable members start null.
        /// </summary>
        public ExternalMinerModel()
        {
            TagList = new List<int>();
        }

        /// <summary>
        /// ID, CommandsViaWeb, RemoteProxyHostId, GroupId and Enabled are nullable and can hold no
        /// value, while plain ints and bools default to 0 and false.
        /// </summary>
        [DataMember(Name = "id")]
        public Nullable<int> ID { get; set; }
        public string Description { get; set; }
        public string Hostname { get; set; }
        public string SoftwareType { get; set; }
        public string Algorithm { get; set; }
        public string DualAlgorithm { get; set; }
        public string AsicHardware { get; set; }
        public List<int> TagList { get; set; }
        public bool UseAddToWorkerName { get; set; }
        public string AddToWorkerName { get; set; }
        public bool EnableProfitSwitching { get; set; }
        public int ProfitProfileId { get; set; }
        public string UserNotes { get; set; }
        public string MacAddress { get; set; }
        public Nullable<bool> CommandsViaWeb { get; set; }
        public bool CloudConnected { get; set; }
        public Nullable<int> RemoteProxyHostId { get; set; }
        public Nullable<int> GroupId { get; set; }
        public Nullable<bool> Enabled { get; set; }
    }
}
