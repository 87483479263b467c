/*
 * Per-chip status grouped by chain, for protobuf-net transfer. Both classes use
 * ImplicitFields.AllFields, so their private fields, not their properties, form the wire contract,
 * and adding or removing a field changes it.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace CaldeRia.Infrastructure.Contracts.ASIC
{
    [ProtoContract(ImplicitFields = ImplicitFields.AllFields)]
    public class AsicChainStatus
    {
        /// <summary>
        /// Created once in the constructor and exposed without a setter, so callers add chips to
        /// this list rather than replace it.
        /// </summary>
        private readonly List<AsicChipStatus> chipList;

        public AsicChainStatus()
        {
            chipList = new List<AsicChipStatus>();
        }

        public List<AsicChipStatus> ChipList
        {
            get { return chipList; }
        }
    }

    [ProtoContract(ImplicitFields = ImplicitFields.AllFields)]
    public class AsicChipStatus
    {
        private double hashrate;
        private double idealHashrate;
        private AmfChipColor chipColor;

        public AsicChipStatus()
        {
        }

        public double Hashrate
        {
            get { return hashrate; }
            set { hashrate = value; }
        }

        public double IdealHashrate
        {
            get { return idealHashrate; }
            set { idealHashrate = value; }
        }

        public AmfChipColor ChipColor
        {
            get { return chipColor; }
            set { chipColor = value; }
        }
    }
}
