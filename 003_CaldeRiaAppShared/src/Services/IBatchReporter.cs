/*
 * Pairs batch result callbacks with request ids; SetupReporting returns a string and takes an
 * optional id.
 */
using CaldeRia.Infrastructure.Contracts.Commands.Batch;
using System;

namespace CaldeRia.App.Shared.Services
{
    public interface IBatchReporter
    {
        string SetupReporting(Action<BatchResult> resultReporter, string requestId = null);
        void ReportBatchResult(BatchResult batchResult);
        void CleanupActions();
    }
}
