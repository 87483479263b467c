/*
 * Gathers the whole miner configuration into one serializable graph: miners, pools, hosts,
 * algorithms, software, clocking data and the global settings. Copy fills one instance from
 * another through CloneHelper and is shared by the copy constructor, Clone and CopyFromClone.
 * FilterForHost builds a reduced copy for a single host. UpdateClient takes a few members from a
 * received instance by reference rather than by copy.
 */
using CaldeRia.Infrastructure.Components;
using CaldeRia.Infrastructure.Contracts.Clocking;
using CaldeRia.Infrastructure.Contracts.Hosts;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.Pool;
using CaldeRia.Infrastructure.Contracts.Software;
using CaldeRia.Infrastructure.Entities.Engines;
using ProtoBuf;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace CaldeRia.Infrastructure.Contracts.Settings
{
    using System = global::System;
    /// <summary>
    /// The protobuf tags must keep their numbers for stored data to read back into the same fields;
    /// Software uses 14 and 5 is free in this class.
    /// </summary>
    [Serializable]
    [DataContract]
    [ProtoContract]
    public class MinerSettings
    {
        /// <summary>
        /// A raw byte payload that XML serialization skips but DataContract and protobuf carry.
        /// Every copy path here shares the same array instead of duplicating it.
        /// </summary>
        [DataMember]
        [ProtoMember(14)]
        [System.Xml.Serialization.XmlIgnore]
        public byte[] Software;
        [DataMember]
        [ProtoMember(1)]
        public List<ManagedMiner> ManagedMinerList = new List<ManagedMiner>();
        [DataMember]
        [ProtoMember(2)]
        public List<ExternalMiner> ExternalMinerList = new List<ExternalMiner>();
        [DataMember]
        [ProtoMember(3)]
        public List<SinglePool> SinglePoolList = new List<SinglePool>();
        [DataMember]
        [ProtoMember(4)]
        public List<GroupPool> GroupPoolList = new List<GroupPool>();
        [DataMember]
        [ProtoMember(6)]
        public List<Host> HostList = new List<Host>();
        [DataMember]
        [ProtoMember(7)]
        public GlobalMinerSettings GlobalMinerSettings = new GlobalMinerSettings();
        [DataMember]
        [ProtoMember(8)]
        public List<AlgorithmInfo> AlgorithmList = new List<AlgorithmInfo>();
        [DataMember]
        [ProtoMember(9)]
        public SoftwareDefinition SoftwareDefinition = new SoftwareDefinition();
        [DataMember]
        [ProtoMember(10)]
        public List<EngineAlgorithmSettings> EngineAlgorithmSettingsList = new List<EngineAlgorithmSettings>();
        [DataMember]
        [ProtoMember(11)]
        public List<ManagedSoftware> ManagedSoftwareList = new List<ManagedSoftware>();
        [DataMember]
        [ProtoMember(12)]
        public List<ClockingProfile> ClockingProfileList = new List<ClockingProfile>();
        [DataMember]
        [ProtoMember(13)]
        public List<ClockingGroup> ClockingGroupList = new List<ClockingGroup>();

        public MinerSettings() { }

        /// <summary>
        /// Field initializers run before this body, so Copy receives empty lists on this instance
        /// to fill.
        /// </summary>
        public MinerSettings(MinerSettings copy)
        {
            Copy(copy, this);
        }
        public MinerSettings Clone()
        {
            return new MinerSettings(this);
        }
        /// <summary>
        /// Overwrites this instance in place. The list fields keep their current List objects,
        /// which CloneHelper receives as targets, while SoftwareDefinition and GlobalMinerSettings
        /// are replaced by new clones.
        /// </summary>
        public void CopyFromClone(MinerSettings clone)
        {
            Copy(clone, this);
        }

        /// <summary>
        /// Copies a into b. The Clone-named helper handles the miner, pool, host and clocking
        /// lists, and the Basic-named helper handles algorithms, engine algorithm settings and
        /// managed software. a.SoftwareDefinition and a.GlobalMinerSettings must not be null, or
        /// the Clone calls throw NullReferenceException.
        /// </summary>
        void Copy(MinerSettings a, MinerSettings b)
        {

            CloneHelper.CopyFromCloneList(a.ManagedMinerList, b.ManagedMinerList);
            CloneHelper.CopyFromCloneList(a.ExternalMinerList, b.ExternalMinerList);
            CloneHelper.CopyFromCloneList(a.SinglePoolList, b.SinglePoolList);
            CloneHelper.CopyFromCloneList(a.GroupPoolList, b.GroupPoolList);
            CloneHelper.CopyFromCloneList(a.HostList, b.HostList);

            CloneHelper.CopyFromBasicList(a.AlgorithmList, b.AlgorithmList);
            CloneHelper.CopyFromBasicList(a.EngineAlgorithmSettingsList, b.EngineAlgorithmSettingsList);
            CloneHelper.CopyFromBasicList(a.ManagedSoftwareList, b.ManagedSoftwareList);
            CloneHelper.CopyFromCloneList(a.ClockingProfileList, b.ClockingProfileList);
            CloneHelper.CopyFromCloneList(a.ClockingGroupList, b.ClockingGroupList);

            b.SoftwareDefinition = a.SoftwareDefinition.Clone();
            b.GlobalMinerSettings = a.GlobalMinerSettings.Clone();

            // Assigns the array reference, so a change to bytes in one instance shows in the
            // other.
            b.Software = a.Software;

        }


        /// <summary>
        /// Builds the settings for one host. For example, a local host with ID 7 receives external
        /// miners whose proxy id is 7 or 0, while a non-local host with ID 7 receives only those
        /// with 7. Managed miners are kept when their HostId equals host.ID. Pools, engine
        /// settings, software and clocking lists are copied in full, AlgorithmList stays empty, and
        /// HostList holds only a clone of host. host must not be null.
        /// </summary>
        public MinerSettings FilterForHost(Host host)
        {
            MinerSettings result = new MinerSettings();

            // External miners are added as the same objects, not as clones, unlike every other
            // list in the result.
            result.ExternalMinerList.AddRange(ExternalMinerList.Where(a => a.RemoteProxyHostId == host.ID || (a.RemoteProxyHostId == 0 && host.IsLocal)));
            result.HostList.Add(host.Clone());

            foreach (ManagedMiner item in ManagedMinerList)
            {
                if (item.HostId == host.ID)
                {
                    // UpdateLinkedObjects runs on the stored miner itself before it is cloned, so
                    // this method changes this instance's miners as well as filling the result.
                    item.UpdateLinkedObjects();
                    result.ManagedMinerList.Add(item.Clone());
                }
            }

            SinglePoolList.ForEach(a =>
            {
                // Single pools are copied with CloneFast rather than Clone.
                result.SinglePoolList.Add(a.CloneFast());
            });
            GroupPoolList.ForEach(a => { result.GroupPoolList.Add(a.Clone()); });
            EngineAlgorithmSettingsList.ForEach(a => { result.EngineAlgorithmSettingsList.Add(a.Clone()); });
            ManagedSoftwareList.ForEach(a => { result.ManagedSoftwareList.Add(a.Clone()); });
            ClockingProfileList.ForEach(a => { result.ClockingProfileList.Add(a.Clone()); });
            ClockingGroupList.ForEach(a => { result.ClockingGroupList.Add(a.Clone()); });

            result.GlobalMinerSettings = this.GlobalMinerSettings.Clone();
            result.SoftwareDefinition = this.SoftwareDefinition.Clone();

            result.Software = this.Software;
            return result;
        }

        /// <summary>
        /// For now, always copy GlobalMinerSettings, SoftwareDefinition, and EngineAlgorithmSettingsList since they are volatile.
        /// </summary>
        /// <param name="from"></param>
        public void UpdateClient(MinerSettings from)
        {
            // Members are assigned by reference, so afterwards this instance and from share the
            // same GlobalMinerSettings, SoftwareDefinition and engine settings list. A null member
            // in from keeps the current value, except Software, which is taken even when it is
            // null. Hosts, miners, pools and the other lists stay unchanged.
            if (from == null)
            {
                return;
            }
            if (from.GlobalMinerSettings != null)
            {
                this.GlobalMinerSettings = from.GlobalMinerSettings;
            }

            if (from.SoftwareDefinition != null)
            {
                this.SoftwareDefinition = from.SoftwareDefinition;
            }

            if (from.EngineAlgorithmSettingsList != null)
            {
                this.EngineAlgorithmSettingsList = from.EngineAlgorithmSettingsList;
            }

            this.Software = from.Software;
        }
    }
}
