/*
 * Protobuf contract for a history-clearing request: it pairs the miners, given as a
 * ListIdentityDto, with a KeepDays count.
 */
using ProtoBuf;

namespace CaldeRia.Infrastructure.Dtos.ClientServices.History
{
    [ProtoContract]
    public sealed class ClearHistoryDto
    {
        public ClearHistoryDto()
        {

        }

        [ProtoMember(1)]
        public ListIdentityDto MinerList { get; set; }

        [ProtoMember(2)]
        public int KeepDays { get; set; }
    }
}
