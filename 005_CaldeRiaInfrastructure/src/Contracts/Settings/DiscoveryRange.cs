using ProtoBuf;
using System;
using System.Runtime.Serialization;
using CaldeRia.Infrastructure.Contracts.Miner;

namespace CaldeRia.Infrastructure.Contracts.Settings
{
    /// <summary>
    /// One IP range and API port scanned for miners; LastScan is not a contract member, so scan
    /// results are never persisted.
    /// </summary>
    [Serializable]
    [DataContract]
    [ProtoContract]
    public class DiscoveryRange : ICloneable
    {
        public DiscoveryRange()
        {
            // New ranges default to API port 4028.
            Port = 4028; // default API port
        }

        #region IP Address Properties

        [DataMember, ProtoMember(1)]
        public string StartIp { get; set; }
        [DataMember, ProtoMember(2)]
        public string EndIp { get; set; }

        #endregion

        [DataMember, ProtoMember(3)]
        public int Port { get; set; }

        [DataMember, ProtoMember(4)]
        public DiscoveryMinerGroupType MinerGroupType { get; set; }

        [DataMember, ProtoMember(5)]
        public int GroupId { get; set; }

        [DataMember, ProtoMember(6)]
        public string GroupAutoAdd { get; set; }

        [DataMember, ProtoMember(7)]
        public AsicHardwareType AsicHardware { get; set; }

        #region Run Time Properties

        public DiscoveryResult LastScan { get; set; }

        #endregion

        #region Regions
        #region ICloneable Implementation

        /// <summary>
        /// Shallow copy: the clone shares the same LastScan result object, so changes to it show in
        /// both.
        /// </summary>
        public object Clone()
        {
            return new DiscoveryRange()
            {
                StartIp = this.StartIp,
                EndIp = this.EndIp,
                Port = Port,
                GroupId = this.GroupId,
                MinerGroupType = this.MinerGroupType,
                GroupAutoAdd = this.GroupAutoAdd,
                LastScan = this.LastScan,
                AsicHardware = this.AsicHardware
            };
        }

        #endregion
        #region String from Properties

        public string ToRangeKeyString()
        {
            return $"{StartIp}-{EndIp}:{Port}";
        }

        #endregion
        #endregion
    }

}
