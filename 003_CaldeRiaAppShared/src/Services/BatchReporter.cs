/*
 * Connects batch command requests to the callbacks waiting for their results, keyed by request ID
 * in a concurrent dictionary. SetupReporting registers a callback, generating a GUID when no ID is
 * given, and first prunes entries older than one hour. ReportBatchResult looks up the ID and
 * invokes the callback. An entry is not removed when its callback runs, so later results with the
 * same ID reach it again until the hourly cleanup drops it.
 */
using CaldeRia.Infrastructure.Contracts.Commands.Batch;
using System;
using System.Collections.Concurrent;

namespace CaldeRia.App.Shared.Services
{
    public sealed class BatchReporter : IBatchReporter
    {
        private sealed class PendingReport
        {
            private DateTime createTimeUTC;
            private Action<BatchResult> callback;

            public PendingReport(Action<BatchResult> inputCallback)
            {
                SetCreatedUtc(DateTime.UtcNow);
                SetReporter(inputCallback);
            }

            public DateTime GetCreatedUtc()
            {
                return createTimeUTC;
            }

            public void SetCreatedUtc(DateTime value)
            {
                createTimeUTC = value;
            }

            public Action<BatchResult> GetReporter()
            {
                return callback;
            }

            public void SetReporter(Action<BatchResult> value)
            {
                callback = value;
            }
        }

        private ConcurrentDictionary<string, PendingReport> resultReporterDictionary = new ConcurrentDictionary<string, PendingReport>();
        public BatchReporter()
        {
        }

        public void ReportBatchResult(BatchResult batchResult)
        {
            try
            {
                PendingReport callbackHolder;
                // An unknown or already-pruned ID only logs a warning. Exceptions from the
                // callback are caught and logged rather than passed to the reporter of the result.
                if (this.resultReporterDictionary.TryGetValue(batchResult.RequestId, out callbackHolder))
                {
                    callbackHolder.GetReporter().Invoke(batchResult);
                }
                else
                {
                    GARVARO.Infrastructure.Logger.LogWarning("Missing callback for request ID: " + batchResult.RequestId);
                }
            }
            catch (Exception ex)
            {
                GARVARO.Infrastructure.Logger.LogException(ex, true);
            }
        }

        public string SetupReporting(Action<BatchResult> resultReporter, string requestId = null)
        {
            this.CleanupActions();
            // With a null callback nothing is registered, and the given requestId, possibly null,
            // is returned unchanged.
            if (resultReporter != null)
            {
                if (string.IsNullOrEmpty(requestId))
                {
                    requestId = Guid.NewGuid().ToString();
                }
                // An existing entry for the same ID is overwritten, and its creation time
                // restarts.
                this.resultReporterDictionary[requestId] = new PendingReport(resultReporter);
            }
            return requestId;
        }

        public void CleanupActions()
        {
            // ConcurrentDictionary allows removal while it is being enumerated. An entry created
            // at hour 0 is dropped by any cleanup after hour 1.
            foreach (var keyValuePair in this.resultReporterDictionary)
            {
                if (keyValuePair.Value.GetCreatedUtc().AddHours(1) < DateTime.UtcNow)
                {
                    PendingReport removedCallback;
                    this.resultReporterDictionary.TryRemove(keyValuePair.Key, out removedCallback);
                }
            }
        }

    }
}
