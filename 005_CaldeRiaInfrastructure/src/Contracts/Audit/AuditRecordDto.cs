/*
 * Audit entry shape for transfer, carrying date, category, action, miner and data but no user. Its
 * protobuf tags differ from AuditData's (DateUtc is 1 here and 4 there), so the two types cannot
 * be read as each other on the wire.
 */
using ProtoBuf;
using System;
using System.Runtime.Serialization;

namespace CaldeRia.Infrastructure.Contracts.Audit
{
    [DataContract]
    [ProtoContract]
    public sealed class AuditRecordDto
    {
        /// <summary>
        /// Backs DateUtc despite the different spelling.
        /// </summary>
        private DateTime dataUtc;
        private AuditCategory category;
        private AuditAction action;
        private int minerId;
        private string data;

        public AuditRecordDto()
        {
        }

        [DataMember]
        [ProtoMember(1)]
        public DateTime DateUtc
        {
            get { return dataUtc; }
            set { dataUtc = value; }
        }

        [DataMember]
        [ProtoMember(2)]
        public AuditCategory Category
        {
            get { return category; }
            set { category = value; }
        }

        [DataMember]
        [ProtoMember(3)]
        public AuditAction Action
        {
            get { return action; }
            set { action = value; }
        }

        [DataMember]
        [ProtoMember(4)]
        public int MinerId
        {
            get { return minerId; }
            set { minerId = value; }
        }

        [DataMember]
        [ProtoMember(5)]
        public string Data
        {
            get { return data; }
            set { data = value; }
        }
    }
}
