using System;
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
    public class MinerGroup : Configurable<MinerGroup>, IDescription, ISharedMinerGroup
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

        public override MinerGroup Clone()
        {
            return new MinerGroup(this);
        }

        public override void CopyFromClone(MinerGroup clone)
        {
            base.CopyFromClone(clone);
            Description = clone.Description;
        }

        public override string GetDescription()
        {
            return Description;
        }
    }
}
