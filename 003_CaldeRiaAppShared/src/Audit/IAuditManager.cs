/*
 * Writes audit entries. The overloads attach an AuditRecord to an AuditUser alone, to an AuditUser
 * with a Host or a set of miners, or to an Account.UserAccount with an AuditSource that defaults
 * to Unknown. One overload takes a ready list of AuditDataRecord.
 */
using System.Collections.Generic;
using CaldeRia.Infrastructure.Contracts.Audit;
using CaldeRia.Infrastructure.Contracts.Hosts;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.ResourceAccess.Data.Audit;

namespace CaldeRia.App.Shared.Audit
{
    public interface IAuditManager
    {
        void AddAudit(AuditRecord record, AuditUser user);
        void AddAudit(AuditRecord record, AuditUser user, Host host);
        void AddAudit(AuditRecord record, AuditUser user, IEnumerable<MinerBase> miners);
        void AddAudit(AuditRecord record, Account.UserAccount user, AuditSource source = AuditSource.Unknown);
        void AddAudit(List<AuditDataRecord> records);
    }
}
