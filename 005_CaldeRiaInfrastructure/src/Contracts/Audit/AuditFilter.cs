/*
 * Query criteria for reading audit entries, serialized with tags 1 to 8. The fields are plain
 * storage; how each one narrows the result is decided by whatever code runs the query.
 */
using CaldeRia.Infrastructure.Constants;
using ProtoBuf;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace CaldeRia.Infrastructure.Contracts.Audit
{
    [DataContract]
    [ProtoContract]
    public class AuditFilter
    {
        private int userId;
        private AuditAction action;
        private AuditCategory category;
        private AuditSource source;
        /// <summary>
        /// Null by default; as a set, it holds each miner ID at most once.
        /// </summary>
        private HashSet<int> minerIds;
        /// <summary>
        /// Nullable, so an unset bound can be told apart from any real date.
        /// </summary>
        private DateTime? fromDate;
        private DateTime? toDate;
        /// <summary>
        /// Starts at AuditConstants.MaxGetAudit for any instance built through a constructor.
        /// DataContractSerializer does not run field initializers, so a filter it deserializes
        /// takes only the value sent in Limit.
        /// </summary>
        private int limit = AuditConstants.MaxGetAudit;

        public AuditFilter()
        {
        }

        [DataMember]
        [ProtoMember(1)]
        public int UserId
        {
            get { return userId; }
            set { userId = value; }
        }

        [DataMember]
        [ProtoMember(2)]
        public AuditAction Action
        {
            get { return action; }
            set { action = value; }
        }

        [DataMember]
        [ProtoMember(3)]
        public AuditCategory Category
        {
            get { return category; }
            set { category = value; }
        }

        [DataMember]
        [ProtoMember(4)]
        public AuditSource Source
        {
            get { return source; }
            set { source = value; }
        }

        [DataMember]
        [ProtoMember(5)]
        public HashSet<int> MinerIds
        {
            get { return minerIds; }
            set { minerIds = value; }
        }

        [DataMember]
        [ProtoMember(6)]
        public DateTime? FromDate
        {
            get { return fromDate; }
            set { fromDate = value; }
        }

        [DataMember]
        [ProtoMember(7)]
        public DateTime? ToDate
        {
            get { return toDate; }
            set { toDate = value; }
        }

        [DataMember]
        [ProtoMember(8)]
        public int Limit
        {
            get { return limit; }
            set { limit = value; }
        }
    }
}
