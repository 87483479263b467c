using System;
using System.Runtime.Serialization;
using ProtoBuf;

namespace CaldeRia.Infrastructure.Contracts.Software
{
    /// <summary>
    /// Mining software the user added himself: an engine type of his own and how far the program
    /// can manage it.
    /// </summary>
    [Serializable]
    [DataContract]
    [ProtoContract]
    public class ManagedSoftware : Configurable<ManagedSoftware>, ICloneable
    {
        public ManagedSoftware()
        {
        }

        public ManagedSoftware(ManagedSoftware copy)
        {
            CopyFromClone(copy);
        }

        [DataMember]
        [ProtoMember(1)]
        public string Description { get; set; }

        [DataMember]
        [ProtoMember(2)]
        public string EngineType { get; set; }

        [DataMember]
        [ProtoMember(3)]
        public ManagedCompatibilityMode CompatibilityMode { get; set; }

        public string GetEngineType()
        {
            return EngineType;
        }

        public override ManagedSoftware Clone()
        {
            return new ManagedSoftware(this);
        }

        object ICloneable.Clone()
        {
            return Clone();
        }

        public override void CopyFromClone(ManagedSoftware clone)
        {
            base.CopyFromClone(clone);
            Description = clone.Description;
            EngineType = clone.EngineType;
            CompatibilityMode = clone.CompatibilityMode;
        }

        public override string GetDescription()
        {
            return !string.IsNullOrEmpty(Description) ? Description : EngineType;
        }
    }
}
