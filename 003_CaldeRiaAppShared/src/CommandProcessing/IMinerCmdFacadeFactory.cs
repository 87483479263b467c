/*
 * Creates an IMinerCmdFacade. Only triggeredByRule is required; useAsync defaults to true,
 * isUserInitiated and useBatch default to false, and user defaults to null.
 */
using CaldeRia.Infrastructure.Contracts.Audit;

namespace CaldeRia.App.Shared.CommandProcessing
{
    public interface IMinerCmdFacadeFactory
    {
        IMinerCmdFacade Create(bool triggeredByRule, bool useAsync = true, bool isUserInitiated = false,
            bool useBatch = false, AuditUser user = null);
    }
}
