/*
 * Runs one batch command over a miner list for an AuditUser. The optional resultReporter defaults
 * to null and receives BatchResult values.
 */
using System;
using System.Collections.Generic;
using CaldeRia.Infrastructure.Contracts.Audit;
using CaldeRia.Infrastructure.Contracts.Commands;
using CaldeRia.Infrastructure.Contracts.Commands.Batch;
using CaldeRia.Infrastructure.Contracts.Miner;

namespace CaldeRia.App.Shared.ClientServer.Interfaces
{
    public interface IBatchCS
    {
        void RunCommand(List<MinerBase> minerList, BatchMinerCommand command, AuditUser user, Action<BatchResult> resultReporter = null);
    }
}
