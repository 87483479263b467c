/*
 * Queries audit data asynchronously, either through an AuditFilter or for a single miner id.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using CaldeRia.Infrastructure.Contracts.Audit;

namespace CaldeRia.App.Shared.ClientServer.Interfaces
{
    public interface IAuditCS
    {
        Task<List<AuditData>> GetAudit(AuditFilter auditFilter);
        Task<List<AuditData>> GetAuditByMiner(int minerId);
    }
}
