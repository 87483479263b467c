/*
 * Client-side IAuditManager in which every AddAudit overload has an empty body. Audit calls made
 * on the client are accepted and discarded rather than recorded. No argument is read or checked,
 * so nulls and empty lists pass without error.
 */
using CaldeRia.App.Shared.Account;
using CaldeRia.App.Shared.Application.Security;
using CaldeRia.App.Shared.Audit;
using CaldeRia.Infrastructure.Contracts.Audit;
using CaldeRia.Infrastructure.Contracts.Hosts;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.ResourceAccess.Data.Audit;
using System.Collections.Generic;

namespace CaldeRia.App.Shared.ClientServer.Client
{
  public sealed class ClientAuditManager : IAuditManager
  {
    public ClientAuditManager()
    {

    }

    public void AddAudit(AuditRecord record, AuditUser user)
    {
    }

    public void AddAudit(AuditRecord record, AuditUser user, Host host)
    {
    }

    public void AddAudit(AuditRecord record, AuditUser user, IEnumerable<MinerBase> miners)
    {
    }

    public void AddAudit(AuditRecord record, UserAccount user, AuditSource source = AuditSource.Unknown)
    {
    }

    public void AddAudit(List<AuditDataRecord> records)
    {
    }
  }
}
