using System;
using CaldeRia.Infrastructure.Contracts.Audit;

namespace CaldeRia.ResourceAccess.Data.Audit
{
    /// <summary>
    /// One entry of the audit trail: what was done (category and action), to which miner (0 for
    /// none) and a short text, stamped with the time it was made.
    /// </summary>
    public class AuditRecord
    {
        public AuditRecord(AuditCategory category, AuditAction action, int minerId, string data = null)
        {
            this.DateUtc = DateTime.UtcNow;
            this.Category = category;
            this.Action = action;
            this.MinerId = minerId;
            this.Data = data;
        }

        public DateTime DateUtc { get; set; }

        public AuditCategory Category { get; set; }

        public AuditAction Action { get; set; }

        public int MinerId { get; set; }

        public string Data { get; set; }
    }
}
