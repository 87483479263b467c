/*
 * Disposable contract for scanning an address and port range for miners. Each found miner, the
 * percent done and, optionally, disconnected entries are reported through callbacks. A running
 * scan can be cancelled.
 */
using System;
using CaldeRia.Infrastructure.Contracts.NetworkScan;

namespace CaldeRia.Infrastructure.Components.NetworkScan
{
    public interface INetworkScanner : IDisposable
    {
        void CancelFind();
        void FindMiners(string startAddress, string endAddress, int startPort, int endPort, Action<ScannedNetworkMiner> scanResult, Action<int> percentDoneReport, ScanSettings scanSettings, Action<string> disconnectedFound = null);
        int MinimumRemovalTime { get; }
    }
}
