/*
 * Power-target settings for one firmware's tuning, serialized by both DataContractSerializer and
 * protobuf-net with tags 1 to 4. CloneFrom makes a new instance and fills it from this one through
 * CloneTo.
 */
using ProtoBuf;
using System.Runtime.Serialization;

namespace CaldeRia.Infrastructure.Contracts.ASIC.AsicTuning
{
    [DataContract]
    [ProtoContract]
    public class BosTuning
    {
        private int targetPower;
        private bool useDecrementPower;
        private int decrementPower;
        private bool fallbackToPause;

        public BosTuning()
        {
        }

        [DataMember]
        [ProtoMember(1)]
        public int TargetPower
        {
            get { return targetPower; }
            set { targetPower = value; }
        }

        [DataMember]
        [ProtoMember(2)]
        public bool UseDecrementPower
        {
            get { return useDecrementPower; }
            set { useDecrementPower = value; }
        }

        [DataMember]
        [ProtoMember(3)]
        public int DecrementPower
        {
            get { return decrementPower; }
            set { decrementPower = value; }
        }

        [DataMember]
        [ProtoMember(4)]
        public bool FallbackToPause
        {
            get { return fallbackToPause; }
            set { fallbackToPause = value; }
        }
        /// <summary>
        /// The copy shares nothing with the source, since every member is an int or a bool.
        /// </summary>
        public BosTuning CloneFrom()
        {
            BosTuning res = new BosTuning();
            CloneTo(this, res);
            return res;
        }

        /// <summary>
        /// Copies all four settings. A property added to the class must also be copied here, or
        /// clones will carry its default value instead.
        /// </summary>
        private void CloneTo(BosTuning profile, BosTuning clone)
        {
            clone.TargetPower = profile.TargetPower;
            clone.UseDecrementPower = profile.UseDecrementPower;
            clone.DecrementPower = profile.DecrementPower;
            clone.FallbackToPause = profile.FallbackToPause;
        }
    }
}
