using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using CaldeRia.Infrastructure.Intelligence;
using CaldeRia.Infrastructure.Shared.Mining;
using ProtoBuf;

namespace CaldeRia.Infrastructure.Contracts.MinerGroup
{
    /// <summary>
    /// A group of miners, as kept by the miner group collection manager.
    /// </summary>
    [Serializable]
    [DataContract]
    [ProtoContract]
    public class MinerGroup : Configurable<MinerGroup>, IDescription, ISharedMinerGroupTree
    {
        public MinerGroup()
        {
        }

        public MinerGroup(MinerGroup copy)
        {
            CopyFromClone(copy);
        }

        [DataMember]
        [ProtoMember(1)]
        public string Description { get; set; }

        /// <summary>
        /// The group's name is its description.
        /// </summary>
        public string Name
        {
            get => Description;
            set => Description = value;
        }

        [DataMember]
        [ProtoMember(2)]
        public string Notes { get; set; }

        /// <summary>
        /// Negative means top level; the default -1 is not written by protobuf.
        /// </summary>
        [DataMember]
        [ProtoMember(3)]
        [DefaultValue(-1)]
        public int ParentGroupId { get; set; } = -1;

        [DataMember]
        [ProtoMember(4)]
        public bool IsVirtual { get; set; }

        [DataMember]
        [ProtoMember(5)]
        public List<int> IncludedMiners { get; set; } = new List<int>();

        public bool IsSubGroup()
        {
            return ParentGroupId >= 0;
        }

        public override MinerGroup Clone()
        {
            return new MinerGroup(this);
        }

        public override void CopyFromClone(MinerGroup clone)
        {
            base.CopyFromClone(clone);
            Description = clone.Description;
            Notes = clone.Notes;
            ParentGroupId = clone.ParentGroupId;
            IsVirtual = clone.IsVirtual;
            IncludedMiners = new List<int>(clone.IncludedMiners);
        }

        public override string GetDescription()
        {
            return Description;
        }
    }
}
