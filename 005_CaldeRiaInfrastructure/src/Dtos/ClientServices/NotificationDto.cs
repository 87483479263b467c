/*
 * Protobuf contract for one notification: its id, the miner it concerns, UTC time, type, title,
 * source, message and acknowledged flag.
 */
using System;
using CaldeRia.Infrastructure.Contracts.Notifications;
using ProtoBuf;

namespace CaldeRia.Infrastructure.Dtos.ClientServices
{
    [ProtoContract]
    public sealed class NotificationDto
    {
        public NotificationDto()
        {

        }

        [ProtoMember(1)]
        public int ID { get; set; }

        [ProtoMember(2)]
        public int MinerID { get; set; }

        [ProtoMember(3)]
        public DateTime TimeUtc { get; set; }

        /// <summary>
        /// protobuf-net writes the NotificationType enum as its integer value, so changing member
        /// values breaks compatibility with stored or older data.
        /// </summary>
        [ProtoMember(4)]
        public NotificationType Type { get; set; }

        [ProtoMember(5)]
        public string Title { get; set; }

        [ProtoMember(6)]
        public string Source { get; set; }

        [ProtoMember(7)]
        public string Message { get; set; }

        [ProtoMember(8)]
        public bool IsAcknowledged { get; set; }
    }
}
