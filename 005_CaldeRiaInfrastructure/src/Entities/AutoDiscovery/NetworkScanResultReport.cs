namespace CaldeRia.Infrastructure.Entities.AutoDiscovery
{
    using System.Collections.Generic;
    using Contracts.NetworkScan;

    /// <summary>
    /// What the hosts have reported for one network scan request: the miners found, the addresses
    /// found disconnected and how far the scan has come.
    /// </summary>
    public class NetworkScanResultReport
    {
        public NetworkScanResultReport(string requestId)
        {
            RequestId = requestId;
            Miners = new List<ScannedNetworkMiner>();
            Disconnected = new List<string>();
        }

        public string RequestId { get; }

        public int PercentCompleted { get; set; }

        public List<ScannedNetworkMiner> Miners { get; }

        public List<string> Disconnected { get; }
    }
}
