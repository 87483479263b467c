using CaldeRia.Infrastructure.Contracts.Devices;
using CaldeRia.Infrastructure.Contracts.Serialization;
using CaldeRia.Infrastructure.Contracts.Status;
using ProtoBuf;

namespace CaldeRia.Infrastructure.SimpleApi
{
    /// <summary>
    /// Status and settings of one pool as reported by the mining software.
    /// </summary>
    public class PoolStatusApi
    {
        /// <summary>
        /// Pools start as enabled; pass true for the secondary pool of a dual miner.
        /// </summary>
        public PoolStatusApi(bool isDualPool = false)
        {
            // A pool reported without an explicit state is treated as active.
            IsEnabled = true;
            IsDualPool = isDualPool;
        }

        /// <summary>
        /// Url of the pool server
        /// </summary>
        public string Url { get; set; }

        /// <summary>
        /// Worker (username) used for the pool.
        /// </summary>
        public string Worker { get; set; }

        /// <summary>
        /// Mining algorithm used on the pool.
        /// </summary>
        public string Algorithm { get; set; }

        /// <summary>
        /// True if the pool is active.
        /// </summary>
        public bool IsEnabled { get; set; }

        /// <summary>
        /// Number of shares accepted by the pool.
        /// </summary>
        public long Accepted { get; set; }

        /// <summary>
        /// Number of shares rejected by the pool.
        /// </summary>
        public long Rejected { get; set; }

        /// <summary>
        /// Indicated whether considered secondary pool in dual-miner terminology.
        /// </summary>
        public bool IsDualPool { get; set; }
    }
}
