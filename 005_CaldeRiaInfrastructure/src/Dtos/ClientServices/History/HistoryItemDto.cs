/*
 * Protobuf contract for one history sample at TimeUtc: speed, three temperatures, revenue, profit,
 * power usage and a nested miner status snapshot.
 */
using System;
using ProtoBuf;

namespace CaldeRia.Infrastructure.Dtos.ClientServices.History
{
    [ProtoContract]
    public sealed class HistoryItemDto
    {
        public HistoryItemDto()
        {

        }

        [ProtoMember(1)]
        public double Speed { get; set; }

        [ProtoMember(2)]
        public int Temperature { get; set; }

        [ProtoMember(3)]
        public int ChipTemperature { get; set; }

        /// <summary>
        /// Written as a nested sub-message under tag 4, and protobuf-net leaves it out when it is
        /// null.
        /// </summary>
        [ProtoMember(4)]
        public MinerStatusHistoryDto MinerStatus { get; set; }

        [ProtoMember(5)]
        public DateTime TimeUtc { get; set; }

        [ProtoMember(6)]
        public double Revenue { get; set; }

        [ProtoMember(7)]
        public double Profit { get; set; }

        [ProtoMember(8)]
        public double PowerUsage { get; set; }

        /// <summary>
        /// Tag 9 is listed last, but the wire format goes by tag numbers, so a new member must take
        /// an unused tag.
        /// </summary>
        [ProtoMember(9)]
        public int ExtraTemperature { get; set; }
    }
}
