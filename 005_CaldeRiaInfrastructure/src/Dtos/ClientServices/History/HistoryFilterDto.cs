/*
 * Protobuf contract for a history query: one MinerId, a list of miners, a Minutes span and
 * ResolutionSeconds, on tags 1 to 4.
 */
using ProtoBuf;

namespace CaldeRia.Infrastructure.Dtos.ClientServices.History
{
    [ProtoContract]
    public sealed class HistoryFilterDto
    {
        public HistoryFilterDto()
        {

        }

        [ProtoMember(1)]
        public int MinerId { get; set; }

        [ProtoMember(2)]
        public ListIdentityDto MinerList { get; set; }

        /// <summary>
        /// Both Minutes and ResolutionSeconds are plain ints, and a zero in either is a valid wire
        /// value.
        /// </summary>
        [ProtoMember(3)]
        public int Minutes { get; set; }

        [ProtoMember(4)]
        public int ResolutionSeconds { get; set; }
    }
}
