/*
 * Holds the global miner options that travel with the rest of the settings and can be written by
 * DataContract, protobuf and XML serializers. The constructor fills in the defaults that every new
 * instance starts from. Each of the two passwords is stored only in encrypted form. The matching
 * plain-text properties are computed views that call SimpleAES on every get and set, and all three
 * serializers leave them out. Clone builds a new instance field by field and gives it its own
 * nested fan and power-limit settings objects.
 */
using CaldeRia.Infrastructure.Components;
using CaldeRia.Infrastructure.Contracts.Clocking.FanControl;
using GARVARO.Infrastructure.Crypto;
using ProtoBuf;
using System;
using System.Runtime.Serialization;
using System.Text;
using System.Xml.Serialization;

namespace CaldeRia.Infrastructure.Contracts.Settings
{
    /// <summary>
    /// ProtoMember numbers identify fields in stored protobuf data, so renumbering a member would
    /// make earlier data load into the wrong property or be dropped; a new member must take a
    /// number not already used in this class.
    /// </summary>
    [Serializable]
    [DataContract]
    [ProtoContract]
    public class GlobalMinerSettings : ConfigVersion
    {
        /// <summary>
        /// Assigning DefaultSshPlainPassword and DefaultWebPlainPassword goes through their
        /// setters, so constructing an instance already calls SimpleAES.Encrypt twice and both
        /// encrypted fields hold their default values before any caller touches them.
        /// </summary>
        public GlobalMinerSettings()
        {
            RestartMinerIfProcessExit = true;
            ProcessBatchInterval = 100;
            ProcessBatchThreadCount = 40;
            ApiConnectionTimeout = 5;
            MinerRestartAttempts = 3;
            PauseProfitMinerStart = 1;
            GracefulTerminationTimeout = 5;
            AutostartDelay = 20;
            ConfigureWindowsDefenderExclusions = true;
            EnableSystemMonitoring = true;
            PauseAfterClocking = 0;
            ConcurrencyLevel = 40;

            // The username defaults are Base64 text decoded as ASCII, so changing one means
            // replacing the Base64 literal rather than editing plain text.
            DefaultSshUsername = Encoding.ASCII.GetString(Convert.FromBase64String("cm9vdA=="));
            // The decoded value passes through the DefaultSshPlainPassword setter, so it is stored
            // only in DefaultSshEncryptedPassword.
            DefaultSshPlainPassword = Encoding.ASCII.GetString(Convert.FromBase64String("Y2hhbmdlbWU="));
            AmdPowerUsageIncrease = 35;
            NVidiaPowerUsageIncrease = 0;

            ConfigureWindowsDefenderAllowedApps = true;


            DefaultWebUsername = Encoding.ASCII.GetString(Convert.FromBase64String("cm9vdA=="));
            DefaultWebPlainPassword = Encoding.ASCII.GetString(Convert.FromBase64String("cm9vdA=="));
            // The nested settings objects are created up front, so callers can read
            // FanControlSettings and PowerLimitControlSettings on a freshly constructed instance
            // without a null check.
            FanControlSettings = new FanControlSettings();
            SshConnectionTimeout = 8;

            PowerLimitControlSettings = new Clocking.PowerLimitControl.PowerLimitControlSettings();
            MinerRestartTimeSpan = 300;
            ApplyDelayedClockingSeconds = 60;
            StatusQueryInterval = 5;
        }

        [DataMember]
        [ProtoMember(1)]
        public bool RestartMinerIfProcessExit { get; set; }

        [DataMember]
        [ProtoMember(2)]
        public int ProcessBatchInterval { get; set; }

        [DataMember]
        [ProtoMember(3)]
        public int ProcessBatchThreadCount { get; set; }

        /// <summary>
        /// Boolean members the constructor does not assign, such as this one, ApiConnectionRetry
        /// and PingDisconnected, start as false.
        /// </summary>
        [DataMember]
        [ProtoMember(4)]
        public bool UseDevelopmentVersion { get; set; }

        [DataMember]
        [ProtoMember(5)]
        public int ApiConnectionTimeout { get; set; }

        [DataMember]
        [ProtoMember(6)]
        public bool ApiConnectionRetry { get; set; }

        [DataMember]
        [ProtoMember(7)]
        public bool PingDisconnected { get; set; }

        [DataMember]
        [ProtoMember(14)]
        public int MinerRestartAttempts { get; set; }

        [DataMember]
        [ProtoMember(15)]
        public int PauseProfitMinerStart { get; set; }

        [DataMember]
        [ProtoMember(16)]
        public int AutostartDelay { get; set; }
        

        [DataMember]
        [ProtoMember(17)]
        public int GracefulTerminationTimeout { get; set; }

        [DataMember]
        [ProtoMember(19)]
        public bool ConfigureWindowsDefenderExclusions { get; set; }

        [DataMember]
        [ProtoMember(20)]
        public bool EnableSystemMonitoring { get; set; }

        [DataMember]
        [ProtoMember(21)]
        public int PauseAfterClocking { get; set; }

        [DataMember]
        [ProtoMember(22)]
        public int ConcurrencyLevel { get; set; }

        [DataMember]
        [ProtoMember(24)]
        public string DefaultSshUsername { get; set; }

        /// <summary>
        /// Only this encrypted string is serialized; DefaultSshPlainPassword reads and writes it
        /// through SimpleAES.
        /// </summary>
        [DataMember]
        [ProtoMember(25)]
        public string DefaultSshEncryptedPassword { get; set; }

        [DataMember]
        [ProtoMember(26)]
        public bool ConfigureWindowsDefenderAllowedApps { get; set; }

        /// <summary>
        /// The value is computed on each access. The getter decrypts DefaultSshEncryptedPassword
        /// and the setter replaces it with the encrypted value, so there is no separate plain-text
        /// field to keep in sync. XmlIgnore, together with the absence of DataMember and
        /// ProtoMember, keeps the plain text out of serialized output.
        /// </summary>
        [XmlIgnore]
        public string DefaultSshPlainPassword
        {
            get
            {
                return SimpleAES.Decrypt(DefaultSshEncryptedPassword);
            }
            set
            {
                DefaultSshEncryptedPassword = SimpleAES.Encrypt(value);
            }
        }

        [DataMember]
        [ProtoMember(27)]
        public int AmdPowerUsageIncrease { get; set; }

        [DataMember]
        [ProtoMember(28)]
        public int NVidiaPowerUsageIncrease { get; set; }

        [DataMember]
        [ProtoMember(30)]
        public string DefaultWebUsername { get; set; }

        [DataMember]
        [ProtoMember(31)]
        public string DefaultWebEncryptedPassword { get; set; }

        /// <summary>
        /// Follows the same pattern as DefaultSshPlainPassword, backed by
        /// DefaultWebEncryptedPassword.
        /// </summary>
        [XmlIgnore]
        public string DefaultWebPlainPassword
        {
            get
            {
                return SimpleAES.Decrypt(DefaultWebEncryptedPassword);
            }
            set
            {
                DefaultWebEncryptedPassword = SimpleAES.Encrypt(value);
            }
        }

        [DataMember]
        [ProtoMember(32)]
        public bool CollectMacAddress { get; set; }

        [DataMember]
        [ProtoMember(33)]
        public bool BackupConsoleLog { get; set; }

        [DataMember]
        [ProtoMember(34)]
        public bool GracefulTerminateWithCtrlC { get; set; }

        [DataMember]
        [ProtoMember(35)]
        public bool EnableFanControl { get; set; }

        [DataMember]
        [ProtoMember(36)]
        public FanControlSettings FanControlSettings { get; set; }

        [DataMember]
        [ProtoMember(37)]
        public string CudaVersion { get; set; }

        

        [DataMember]
        [ProtoMember(38)]
        public int SshConnectionTimeout { get; set; }

        [DataMember]
        [ProtoMember(39)]
        public bool AutoResetClocking { get; set; }

        [DataMember]
        [ProtoMember(40)]
        public bool EnablePowerLimitControl { get; set; }

        [DataMember]
        [ProtoMember(41)]
        public Clocking.PowerLimitControl.PowerLimitControlSettings PowerLimitControlSettings { get; set; }

        [DataMember]
        [ProtoMember(42)]
        public bool DisableWindowsUpdate { get; set; }

        [DataMember]
        [ProtoMember(43)]
        public int MinerRestartTimeSpan { get; set; }

        [DataMember]
        [ProtoMember(44)]
        public int ApplyDelayedClockingSeconds { get; set; }

        [DataMember]
        [ProtoMember(45)]
        public string CustomFeatures { get; set; }

        [DataMember]
        [ProtoMember(46)]
        public bool AutoConfigExternal { get; set; }

        [DataMember]
        [ProtoMember(47)]
        public bool EnableNetworkScanMacAddress { get; set; }

        [DataMember]
        [ProtoMember(48)]
        public int StatusQueryInterval { get; set; }

        [DataMember]
        [ProtoMember(49)]
        public bool ReduceNetworkData { get; set; }

        /// <summary>
        /// The object initializer runs after the constructor, so the defaults and default encrypted
        /// passwords are produced first and then overwritten. The SSH password is copied in
        /// encrypted form. The web password is copied through DefaultWebPlainPassword, which
        /// decrypts the source value and encrypts it again for the copy. The fan and power-limit
        /// settings are cloned, or replaced with new default instances when the source holds null,
        /// so the copy never shares them and never holds null for them. Any property added to the
        /// class must also be added here, or the clone keeps its default.
        /// </summary>
        public GlobalMinerSettings Clone()
        {
            return new GlobalMinerSettings
            {
                Version = Version,
                RestartMinerIfProcessExit = RestartMinerIfProcessExit,
                ProcessBatchInterval = ProcessBatchInterval,
                ConcurrencyLevel = ConcurrencyLevel,
                ProcessBatchThreadCount = ProcessBatchThreadCount,
                UseDevelopmentVersion = UseDevelopmentVersion,
                ApiConnectionTimeout = ApiConnectionTimeout,
                ApiConnectionRetry = ApiConnectionRetry,
                PingDisconnected = PingDisconnected,
                MinerRestartAttempts = MinerRestartAttempts,
                PauseProfitMinerStart = PauseProfitMinerStart,
                GracefulTerminationTimeout = GracefulTerminationTimeout,
                AutostartDelay = AutostartDelay,
                ConfigureWindowsDefenderExclusions = ConfigureWindowsDefenderExclusions,
                EnableSystemMonitoring = EnableSystemMonitoring,
                PauseAfterClocking = PauseAfterClocking,
                DefaultSshUsername = DefaultSshUsername,
                DefaultSshEncryptedPassword = DefaultSshEncryptedPassword,
                AmdPowerUsageIncrease = AmdPowerUsageIncrease,
                NVidiaPowerUsageIncrease = NVidiaPowerUsageIncrease,
                ConfigureWindowsDefenderAllowedApps = ConfigureWindowsDefenderAllowedApps,
                DefaultWebUsername = DefaultWebUsername,
                DefaultWebPlainPassword = DefaultWebPlainPassword,
                CollectMacAddress = CollectMacAddress,
                BackupConsoleLog = BackupConsoleLog,
                GracefulTerminateWithCtrlC = GracefulTerminateWithCtrlC,
                EnableFanControl = EnableFanControl,
                FanControlSettings = FanControlSettings != null ? FanControlSettings.Clone() : new FanControlSettings(),
                CudaVersion = CudaVersion,
                SshConnectionTimeout = SshConnectionTimeout,
                AutoResetClocking = AutoResetClocking,
                EnablePowerLimitControl = EnablePowerLimitControl,
                PowerLimitControlSettings = PowerLimitControlSettings != null ? PowerLimitControlSettings.Clone() : new Clocking.PowerLimitControl.PowerLimitControlSettings(),
                DisableWindowsUpdate = DisableWindowsUpdate,
                MinerRestartTimeSpan = MinerRestartTimeSpan,
                ApplyDelayedClockingSeconds = ApplyDelayedClockingSeconds,
                CustomFeatures = CustomFeatures,
                AutoConfigExternal = AutoConfigExternal,
                EnableNetworkScanMacAddress = EnableNetworkScanMacAddress,
                StatusQueryInterval = StatusQueryInterval,
                ReduceNetworkData = ReduceNetworkData

            };
        }
    }
}
