namespace CaldeRia.ResourceAccess.Bos
{
    /// <summary>
    /// Plain settable holder with no validation: MacAddress may be null, and both power values
    /// default to zero when unset, so zero can mean not reported.
    /// </summary>
    public class BosMinerDetails
    {
        /// <summary>
        /// The mac address of the miner.
        /// </summary>
        public string MacAddress { get; set; }

        /// <summary>
        /// A value indicating whether the miner is currently paused.
        /// </summary>
        public bool IsPaused { get; set; }

        /// <summary>
        /// The estimated power usage of the miner.
        /// </summary>
        public int EstimatedPowerUsage { get; set; }

        /// <summary>
        /// The configured power usage of the miner.
        /// </summary>
        public int ConfiguredPower { get; set; }
    }
}
