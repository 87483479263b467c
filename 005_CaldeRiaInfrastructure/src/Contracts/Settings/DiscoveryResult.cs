using System;
using System.Globalization;

namespace CaldeRia.Infrastructure.Contracts.Settings
{
    /// <summary>
    /// Per-scan summary of added, removed, discovered and disconnected miners; each detail starts
    /// as an empty instance, never null.
    /// </summary>
    [Serializable]
    public class DiscoveryResult
    {
        public DiscoveryDetail Added { get; set; } = new DiscoveryDetail();
        public DiscoveryDetail Removed { get; set; } = new DiscoveryDetail();
        public DiscoveryDetail Discovered { get; set; } = new DiscoveryDetail();
        public DiscoveryDetail Disconnected { get; set; } = new DiscoveryDetail();

        public DiscoveryResult() { }

        public DateTime LastScan { get; set; }

        public int Total { get; set; }

        public int Active { get; set; }

        public override string ToString()
        {
            // Today's scans show only the time; older scans also show the date.
            if (LastScan.Date == DateTime.Today)
                return LastScan.ToLocalTime().ToLongTimeString();

            return LastScan.ToLocalTime().ToString(CultureInfo.CurrentCulture);
        }
    }



}
