using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using CaldeRia.Infrastructure.Components;
using ProtoBuf;

namespace CaldeRia.Infrastructure.Contracts.Settings
{
    [Serializable]
    [DataContract]
    [ProtoContract]
    public class DiscoverySettings
    {
        #region Constructors

        /// <summary>
        /// Defaults: disconnected miners are removed after 172800 seconds (2*24*60*60) and a scan
        /// runs every 600 seconds.
        /// </summary>
        public DiscoverySettings()
        {
            DiscoveryRangeList = new List<DiscoveryRange>();
            this.RemoveDisconnectedTime = 2 * 24 * 60 * 60; // 2 days
            this.ScanInterval = 10 * 60;  // 10 Minutes per discovery scan
        }

        #endregion
        [DataMember, ProtoMember(1)]
        public bool Enabled { get; set; }

        [DataMember, ProtoMember(2)]
        public bool RemoveDisconnected { get; set; }

        /// <summary>
        /// In seconds, matching the constructor default of two days.
        /// </summary>
        [DataMember, ProtoMember(3)]
        public int RemoveDisconnectedTime { get; set; }

        [DataMember, ProtoMember(4)]
        public bool IncludeDisconnectedMiners { get; set; }

        [DataMember, ProtoMember(5)]
        public bool UseAddToWorkerName { get; set; }

        [DataMember, ProtoMember(6)]
        public string AddToWorkerName { get; set; }

        [DataMember, ProtoMember(7)]
        public bool UseAddRule { get; set; }

        [DataMember, ProtoMember(8)]
        public int AddRuleId { get; set; }
       
        [DataMember, ProtoMember(9)]
        public bool UseRemoveRule { get; set; }

        [DataMember, ProtoMember(10)]
        public int RemoveRuleId { get; set; }

        [DataMember, ProtoMember(11)]
        public List<DiscoveryRange> DiscoveryRangeList { get; set; }

        /// <summary>
        /// Determines the frequency in seconds that a scan runs.
        /// </summary>
        [DataMember, ProtoMember(12)]
        public int ScanInterval { get; set; }
        #region Methods

        /// <summary>
        /// Starts from the constructor defaults, then overwrites every field, so the defaults never
        /// survive into the copy.
        /// </summary>
        public DiscoverySettings Clone()
        {
            //  Initialize new discovery settings.
            DiscoverySettings disc = new DiscoverySettings();

            disc.Enabled = this.Enabled;
            disc.RemoveDisconnected = this.RemoveDisconnected;
            disc.RemoveDisconnectedTime = this.RemoveDisconnectedTime;
            disc.IncludeDisconnectedMiners = this.IncludeDisconnectedMiners;
            disc.UseAddToWorkerName = this.UseAddToWorkerName;
            disc.AddToWorkerName = this.AddToWorkerName;
            disc.UseAddRule = this.UseAddRule;
            disc.AddRuleId = this.AddRuleId;
            disc.UseRemoveRule = this.UseRemoveRule;
            disc.RemoveRuleId = this.RemoveRuleId;

            // Copies range entries into the clone's own list instead of sharing this list.
            CloneHelper.CopyFromBasicList(DiscoveryRangeList, disc.DiscoveryRangeList);
            disc.ScanInterval = this.ScanInterval;

            return disc;
        }
        

        #endregion

        /// <summary>
        /// Discovery counts as on only when it is enabled and at least one range is set; an empty
        /// list disables it.
        /// </summary>
        public bool IsEnabled()
        {
            return Enabled && DiscoveryRangeList.Count > 0;
        }
    }
}
