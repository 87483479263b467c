/*
 * Protobuf contract for a miner status snapshot that HistoryItemDto nests: average and five-second
 * hash rates, accepted and rejected counts, and hardware errors.
 */
using ProtoBuf;

namespace CaldeRia.Infrastructure.Dtos.ClientServices.History
{
    [ProtoContract]
    public sealed class MinerStatusHistoryDto
    {
        public MinerStatusHistoryDto()
        {

        }

        [ProtoMember(1)]
        public double KHashAvg { get; set; }

        [ProtoMember(2)]
        public double KHash5s { get; set; }

        [ProtoMember(3)]
        public double SecondKHash5s { get; set; }

        /// <summary>
        /// Accepted and Rejected are longs so large share counts fit, while HwErrors on tag 6 is an
        /// int.
        /// </summary>
        [ProtoMember(4)]
        public long Accepted { get; set; }

        [ProtoMember(5)]
        public long Rejected { get; set; }

        [ProtoMember(6)]
        public int HwErrors { get; set; }
    }
}
