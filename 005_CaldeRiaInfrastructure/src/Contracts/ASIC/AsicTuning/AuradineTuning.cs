/*
 * Holds the target hashrate used to tune one miner family and can copy itself. CloneFrom returns a
 * new instance filled from this one; despite its name, it reads from the current object, not from
 * an argument.
 */
using ProtoBuf;
using System.Runtime.Serialization;

namespace CaldeRia.Infrastructure.Contracts.ASIC.AsicTuning
{
    [DataContract]
    [ProtoContract]
    public class AuradineTuning
    {
        private double targetHashrate;

        public AuradineTuning()
        {
        }

        [DataMember]
        [ProtoMember(1)]
        public double TargetHashrate
        {
            get { return targetHashrate; }
            set { targetHashrate = value; }
        }

        public AuradineTuning CloneFrom()
        {
            AuradineTuning res = new AuradineTuning();
            CloneTo(this, res);
            return res;
        }

        private void CloneTo(AuradineTuning tuning, AuradineTuning clone)
        {
            clone.TargetHashrate = tuning.TargetHashrate;
        }
    }
}
