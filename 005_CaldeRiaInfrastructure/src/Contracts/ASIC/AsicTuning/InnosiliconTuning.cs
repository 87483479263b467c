/*
 * Wraps the single auto-tune profile setting for one miner family, serialized under tag 1 by both
 * DataContractSerializer and protobuf-net. CloneFrom produces a copy of the current instance.
 */
using System.Runtime.Serialization;

using ProtoBuf;


namespace CaldeRia.Infrastructure.Contracts.ASIC.AsicTuning
{
    [DataContract]
    [ProtoContract]
    public class InnosiliconTuning
    {
        private InnosiliconAutoTune profile;

        public InnosiliconTuning()
        {
        }

        [DataMember]
        [ProtoMember(1)]
        public InnosiliconAutoTune Profile
        {
            get
            {
                return profile;
            }

            set
            {
                profile = value;
            }
        }

        public InnosiliconTuning CloneFrom()
        {
            InnosiliconTuning res = new InnosiliconTuning();
            CloneTo(this, res);
            return res;
        }

        /// <summary>
        /// Assigns Profile directly, so the clone and the source hold the same Profile value; if
        /// InnosiliconAutoTune is a reference type, they share one object.
        /// </summary>
        private void CloneTo(InnosiliconTuning InnosiliconTuning, InnosiliconTuning clone)
        {
            clone.Profile = InnosiliconTuning.Profile;
        }
    }
}
