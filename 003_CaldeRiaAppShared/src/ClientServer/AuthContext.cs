/*
 * Snapshots an authenticated API session as the audit identity built from the scope's user account
 * with the Api source, the user group, and the connection time.
 */
using CaldeRia.App.Shared.Account;
using CaldeRia.App.Shared.Application.Security;
using CaldeRia.Infrastructure.Contracts.Audit;
using System;

namespace CaldeRia.App.Shared.ClientServer
{
  public sealed class AuthContext
  {
    public AuthContext(AuthScope authScope, DateTime connectedUtc)
    {
      // authScope and its UserAccount must be non-null, or construction throws
      // NullReferenceException.
      AuditUser = new AuditUser(authScope.UserAccount.ID, authScope.UserAccount.Username, AuditSource.Api);
      UserGroup = authScope.UserGroup;
      ConnectedUtc = connectedUtc;
    }

    public AuditUser AuditUser { get; }
    public UserGroup UserGroup { get; }
    public DateTime ConnectedUtc { get; }
  }
}
