/*
 * One stored audit entry: which miner, which user and source, when, what category and action, plus
 * free-form data. All seven properties are serialized with tags 1 to 7. GetDateString turns the
 * stored UTC time into a display string in the machine's local time zone.
 */
using ProtoBuf;
using System;
using System.Runtime.Serialization;

namespace CaldeRia.Infrastructure.Contracts.Audit
{
    [DataContract]
    [ProtoContract]
    public class AuditData
    {
        private int rowId;
        private int minerId;
        private AuditUser user;
        private DateTime dateUtc;
        private AuditCategory category;
        private AuditAction action;
        private string data;

        public AuditData()
        {
        }

        [DataMember]
        [ProtoMember(1)]
        public int RowId
        {
            get { return rowId; }
            set { rowId = value; }
        }

        [DataMember]
        [ProtoMember(2)]
        public int MinerId
        {
            get { return minerId; }
            set { minerId = value; }
        }

        [DataMember]
        [ProtoMember(3)]
        public AuditUser AuditUser
        {
            get { return user; }
            set { user = value; }
        }

        [DataMember]
        [ProtoMember(4)]
        public DateTime DateUtc
        {
            get { return dateUtc; }
            set { dateUtc = value; }
        }

        [DataMember]
        [ProtoMember(5)]
        public AuditCategory Category
        {
            get { return category; }
            set { category = value; }
        }

        [DataMember]
        [ProtoMember(6)]
        public AuditAction Action
        {
            get { return action; }
            set { action = value; }
        }

        [DataMember]
        [ProtoMember(7)]
        public string Data
        {
            get { return data; }
            set { data = value; }
        }

        /// <summary>
        /// ToLocalTime uses the process's local time zone. A DateUtc whose Kind is Local comes back
        /// unchanged, and one whose Kind is Unspecified is treated as UTC. ToString then uses the
        /// current culture's format, so the same entry can print differently on different machines.
        /// </summary>
        public string GetDateString()
        {
            DateTime auditLocalTime = DateUtc;
            auditLocalTime = auditLocalTime.ToLocalTime();
            return auditLocalTime.ToString();
        }
    }
}
