using System.Collections.Concurrent;
using CaldeRia.Infrastructure.Contracts.NetworkScan;
using CaldeRia.Infrastructure.Entities.AutoDiscovery;
using GARVARO.Infrastructure;

namespace CaldeRia.App.Shared.NetworkScan
{
    /// <summary>
    /// Adds what a host reports of a network scan to the report of its request: the miners and
    /// disconnected addresses it found and its progress. A result of a request with no report is
    /// dropped.
    /// </summary>
    public class NetworkScanReporter : INetworkScanReporter
    {
        private readonly ConcurrentDictionary<string, NetworkScanResultReport> reports = new ConcurrentDictionary<string, NetworkScanResultReport>();

        public bool AddResultReport(NetworkScanResultReport resultReport)
        {
            return reports.TryAdd(resultReport.RequestId, resultReport);
        }

        public void RemoveResultReport(string requestId)
        {
            NetworkScanResultReport removed;
            reports.TryRemove(requestId, out removed);
        }

        public void ReportNetworkScanResult(NetworkScanResult scanResult)
        {
            NetworkScanResultReport report;
            if (!reports.TryGetValue(scanResult.RequestId ?? string.Empty, out report))
            {
                Logger.LogWarning("Network scan result for no request: " + scanResult.RequestId);
                return;
            }
            lock (report)
            {
                if (scanResult.Result != null)
                {
                    report.Miners.AddRange(scanResult.Result);
                }
                if (scanResult.Disconnected != null)
                {
                    report.Disconnected.AddRange(scanResult.Disconnected);
                }
                report.PercentCompleted = scanResult.PercentCompleted;
            }
        }
    }
}
