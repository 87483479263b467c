using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using BriraRex.IntelliCom.Channel;
using BriraRex.IntelliCom.Messaging;
using CaldeRia.Infrastructure.Components.NetworkScan;
using CaldeRia.Infrastructure.Contracts.NetworkScan;
using GARVARO.Infrastructure;
using static CaldeRia.Infrastructure.Constants.IntelliComMinerConstants;

namespace CaldeRia.Service.Components
{
    /// <summary>
    /// Runs the network scans a manager asks for with the managed network scanner, one per
    /// request id, and reports each agent found and the progress to that manager's channel as
    /// ReportNetworkScanResult events. A stopped scan ends with a report of 100 percent too, its
    /// results incomplete.
    /// </summary>
    public class NetworkScanHandler
    {
        private readonly ConcurrentDictionary<string, INetworkScanner> scans = new ConcurrentDictionary<string, INetworkScanner>();

        public static NetworkScanHandler Instance
        {
            get { return Singleton<NetworkScanHandler>.Instance; }
        }

        public void Start(IChannel channel, NetworkScanStart scan)
        {
            var scanner = new ManagedNetworkScanner(scan.ScanSettings?.EngineType);
            if (!scans.TryAdd(scan.RequestId ?? string.Empty, scanner))
            {
                Logger.LogWarning("Network scan " + scan.RequestId + " is running already");
                return;
            }
            Task.Run(() => Run(channel, scan, scanner));
        }

        public void Stop(NetworkScanStop stop)
        {
            INetworkScanner scanner;
            if (scans.TryGetValue(stop.RequestId ?? string.Empty, out scanner))
            {
                scanner.CancelFind();
            }
        }

        private void Run(IChannel channel, NetworkScanStart scan, INetworkScanner scanner)
        {
            int lastPercent = 0;
            try
            {
                scanner.FindMiners(scan.StartAddress, scan.EndAddress, scan.StartPort, scan.EndPort,
                    miner => Report(channel, scan.RequestId, lastPercent, new List<ScannedNetworkMiner> { miner }),
                    percent =>
                    {
                        if (Interlocked.Exchange(ref lastPercent, percent) != percent)
                        {
                            Report(channel, scan.RequestId, percent, new List<ScannedNetworkMiner>());
                        }
                    },
                    scan.ScanSettings ?? new ScanSettings());
            }
            finally
            {
                scans.TryRemove(scan.RequestId ?? string.Empty, out _);
                if (lastPercent != 100)
                {
                    Report(channel, scan.RequestId, 100, new List<ScannedNetworkMiner>());
                }
            }
        }

        private static void Report(IChannel channel, string requestId, int percent, List<ScannedNetworkMiner> found)
        {
            channel.TrySendMessageAsync(Message.CreateEvent(MinerCallbackEvents.ReportNetworkScanResult, new NetworkScanResult { RequestId = requestId, PercentCompleted = percent, Result = found }));
        }
    }
}
