/*
 * Protobuf contract for one rule history entry: a miner id, a miners string with its count, the
 * rule text and its UTC time.
 */
using System;
using ProtoBuf;

namespace CaldeRia.Infrastructure.Dtos.ClientServices.History
{
    [ProtoContract]
    public sealed class RuleHistoryItemDto
    {
        public RuleHistoryItemDto()
        {

        }

        [ProtoMember(1)]
        public int MinerId { get; set; }

        /// <summary>
        /// Miners is a single string, with the count on tag 3, rather than a list of ids.
        /// </summary>
        [ProtoMember(2)]
        public string Miners { get; set; }

        [ProtoMember(3)]
        public int MinerCount { get; set; }

        [ProtoMember(4)]
        public string Rule { get; set; }

        [ProtoMember(5)]
        public DateTime TimeUtc { get; set; }
    }
}
