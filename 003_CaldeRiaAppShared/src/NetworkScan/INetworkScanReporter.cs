/*
 * Keeps network scan result reports by request id and accepts scan results; AddResultReport
 * answers with a bool.
 */
using CaldeRia.Infrastructure.Contracts.NetworkScan;
using CaldeRia.Infrastructure.Entities.AutoDiscovery;

namespace CaldeRia.App.Shared.NetworkScan
{
    public interface INetworkScanReporter
    {
        bool AddResultReport(NetworkScanResultReport resultReport);
        void RemoveResultReport(string requestId);
        void ReportNetworkScanResult(NetworkScanResult scanResult);
    }
}
