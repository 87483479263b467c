using CaldeRia.Infrastructure.Contracts.Audit;

namespace CaldeRia.ResourceAccess.Data.Audit
{
    /// <summary>
    /// An audit entry together with the user it is recorded for, as stored in one batch.
    /// </summary>
    public class AuditDataRecord
    {
        public AuditDataRecord(AuditRecord record, AuditUser user)
        {
            this.Record = record;
            this.User = user;
        }

        public AuditRecord Record { get; }

        public AuditUser User { get; }
    }
}
