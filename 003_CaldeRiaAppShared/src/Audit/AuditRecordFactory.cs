using CaldeRia.Infrastructure.Contracts.Audit;
using CaldeRia.Infrastructure.Contracts.Commands;
using CaldeRia.ResourceAccess.Data.Audit;

namespace CaldeRia.App.Shared.Audit
{
    /// <summary>
    /// Builds the audit record of a command sent to a miner.
    /// </summary>
    public static class AuditRecordFactory
    {
        /// <summary>
        /// A batch command is recorded as a remote command on the miner, with the command's type as
        /// its text.
        /// </summary>
        public static AuditRecord CreateAuditFromMinerCommand(BatchMinerCommand command, int minerId)
        {
            return new AuditRecord(AuditCategory.Miner, AuditAction.ExecuteRemoteCommand, minerId, command.BatchMinerCommandType.ToString());
        }
    }
}
