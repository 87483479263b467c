/*
 * Protobuf contract for one flat stats row per miner: timestamp, hashrate, temperatures, revenue,
 * profit, power and uptime.
 */
using ProtoBuf;

namespace CaldeRia.Infrastructure.Dtos.ClientServices.History
{
    [ProtoContract]
    public sealed class StatsEntryDto
    {
        public StatsEntryDto()
        {

        }

        /// <summary>
        /// Timestamp is an int, unlike the DateTime TimeUtc in HistoryItemDto, so callers must
        /// convert between the two.
        /// </summary>
        [ProtoMember(1)]
        public int Timestamp { get; set; }

        [ProtoMember(2)]
        public int MinerId { get; set; }

        [ProtoMember(3)]
        public double Hashrate { get; set; }

        [ProtoMember(4)]
        public int Temperature { get; set; }

        [ProtoMember(5)]
        public int ExtraTemp { get; set; }

        [ProtoMember(6)]
        public double Revenue { get; set; }

        [ProtoMember(7)]
        public double Profit { get; set; }

        /// <summary>
        /// Power is an int here, while HistoryItemDto keeps PowerUsage as a double.
        /// </summary>
        [ProtoMember(8)]
        public int Power { get; set; }

        [ProtoMember(9)]
        public double Uptime { get; set; }
    }
}
