using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CaldeRia.App.Shared.Audit;
using CaldeRia.Infrastructure.Contracts.Audit;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.ResourceAccess.Data.Audit;
using Xunit;

namespace CaldeRia.Tests.App
{
    public class AuditManagerTests
    {
        [Fact]
        public void MinerChangeIsRecordedPerMinerAndFoundByMinerAndFilter()
        {
            var audit = new AuditManager(Path.Combine(Path.GetTempPath(), "audit-" + Guid.NewGuid().ToString("N")));
            var admin = new AuditUser(3, "admin", AuditSource.Api);

            audit.AddAudit(new AuditRecord(AuditCategory.Miner, AuditAction.Change, 0, "pool changed"), admin, new List<MinerBase> { new ExternalMiner { ID = 1 }, new ExternalMiner { ID = 2 } });
            audit.AddAudit(new AuditRecord(AuditCategory.Miner, AuditAction.Restart, 3), (AuditUser)null);

            var forTwo = Assert.Single(audit.GetAuditByMiner(2).Result);
            Assert.Equal(AuditAction.Change, forTwo.Action);
            Assert.Equal("pool changed", forTwo.Data);
            Assert.Equal("admin", forTwo.AuditUser.Username);

            // No user is the system.
            Assert.Equal(AuditDatabase.SystemId, Assert.Single(audit.GetAudit(new AuditFilter { Action = AuditAction.Restart, Category = AuditCategory.Unknown, Source = AuditSource.Unknown }).Result).AuditUser.Id);
            Assert.Equal(new[] { 2, 1 }, audit.GetAudit(new AuditFilter { UserId = 3, Category = AuditCategory.Miner, Source = AuditSource.Unknown, Limit = 5 }).Result.Select(a => a.MinerId));
        }
    }
}
