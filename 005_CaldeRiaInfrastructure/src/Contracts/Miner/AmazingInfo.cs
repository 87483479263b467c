using System;

namespace CaldeRia.Infrastructure.Contracts.Miner
{
    /// <summary>
    /// Marked Serializable only, with no DataContract or protobuf attributes, so it is not part of
    /// the message contracts above.
    /// </summary>
    [Serializable]
    public class AmazingInfo
    {
        public AmazingInfo()
        {

        }

        /// <summary>
        /// Controls whether this represents an Amazing miner or not (true/false)
        /// </summary>
        public bool IsAmazing { get; set; }

        /// <summary>
        /// Holds Amazing MinerId
        /// </summary>
        public int AmazingId { get; set; }

        public bool Enabled { get; set; }

        /// <summary>
        /// Converts existing miner into "Amazing" miner
        /// </summary>
        public void ActivateAsAmazing(int amazingId, bool enabled = true)
        {
            IsAmazing = true;
            AmazingId = amazingId;
            Enabled = enabled;
        }
    }
}
