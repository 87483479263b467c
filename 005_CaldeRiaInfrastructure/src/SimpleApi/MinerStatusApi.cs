namespace CaldeRia.Infrastructure.SimpleApi
{
    /// <summary>
    /// Totals for the whole miner process, as opposed to the per-device records.
    /// </summary>
    public class MinerStatusApi
    {
        public MinerStatusApi()
        {
        }

        /// <summary>
        /// Miner uptime in seconds; as an int it holds roughly 68 years before overflowing.
        /// </summary>
        public int SecondsSinceStart { get; set; }

        /// <summary>
        /// What is the average hashrate in h/s (computed during last few minutes)
        /// </summary>
        public double? HashrateAvg { get; set; }

        /// <summary>
        /// What is the current hasrate in h/s (undelying logic averages last couple measurement to prevent spikes)
        /// </summary>
        public double HashrateCurrent { get; set; }

        /// <summary>
        /// What is the current Secondary hasrate in h/s (undelying logic averages last couple measurement to prevent spikes)
        /// </summary>
        public double? SecondaryHashrateCurrent { get; set; }

        /// <summary>
        /// Number of shares the device believes it sent to the pool that were accepted.
        /// </summary>
        public long Accepted { get; set; }

        /// <summary>
        /// Number of shares the device believes it sent to the pool that were rejected.
        /// </summary>
        public long Rejected { get; set; }

        /// <summary>
        /// Number of hardware errors the device encountered.
        /// </summary>
        public int HwErrors { get; set; }
    }
}
