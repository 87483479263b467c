namespace CaldeRia.App.Shared.Application.SettingsProvider
{
    /// <summary>
    /// Optional behaviours, each off unless turned on.
    /// </summary>
    public class CustomFeatures
    {
        /// <summary> Preview catalogues and software definitions are read instead of the released ones. </summary>
        public bool IsBetaPreview { get; set; }

        /// <summary> History counts a miner as up only while it hashes, not while it merely runs. </summary>
        public bool IsHashingTime { get; set; }

        /// <summary> History weighs a managed miner's uptime by the share of its expected devices hashing. </summary>
        public bool IsHistoryExpectedDevices { get; set; }

        /// <summary> All device temperatures are listed, not only the first 32. </summary>
        public bool IsAllDeviceTemperatures { get; set; }

        /// <summary> Progress is shown for miners without status data too. </summary>
        public bool IsAlwaysProgress { get; set; }
    }
}
