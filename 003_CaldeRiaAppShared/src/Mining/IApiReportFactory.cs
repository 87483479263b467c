/*
 * Creates an IApiReport for a given AuditUser.
 */
using CaldeRia.Infrastructure.Contracts.Audit;

namespace CaldeRia.App.Shared.Mining
{
    public interface IApiReportFactory
    {
        IApiReport Create(AuditUser user);
    }
}
