/*
 * Holds a snapshot of one machine's status readings in a form both DataContract and protobuf-net
 * serializers can carry: OS and session flags, uptime and idle time, CPU, GPU, memory and drive
 * readings, driver and runtime versions, and virtual memory settings. Nearly every member is a
 * plain get/set over a private field, so the only logic is in IsWindows and IsValid. Some members
 * have no serialization attributes and exist only on the local object. VsRuntime is a companion
 * flag holder reached through VsRuntimes.
 */
namespace CaldeRia.Infrastructure.Contracts.Status.System
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Runtime.Serialization;

    using ProtoBuf;

    /// <summary>
    /// Both attributes are needed because each serializer reads only the members marked for it:
    /// DataMember for DataContractSerializer and ProtoMember for protobuf-net. A property marked
    /// with just one of them travels through just that serializer.
    /// </summary>
    [DataContract()]
    [ProtoContract()]
    public class SystemStatus
    {
        /// <summary>
        /// Shared -1 marker that callers can use for a numeric reading with no value. Because it is
        /// a const, its value is copied into calling assemblies at compile time, so changing it
        /// means rebuilding those callers.
        /// </summary>
        public const double NoValue = -1;

        private string _operatingSystem;
        private string _machineName;
        private bool _isAdminProcess;
        private bool _isService;
        private int _windowsUptimeSeconds;
        private long _idleTimeMs;
        private string _dotNetVersion;
        private List<CpuStatus> _cpuStatusList;
        private List<GpuStatus> _gpuStatusList;
        private MemoryStatus _memoryStatus;
        private List<DriveStatus> _driveStatusList;
        private string _amdDriverVersion;
        private string _nvidiaDriverVersion;
        private bool _isLinux;
        private bool _isUserLoggedOn;
        private int _minerProcessSecondsSinceLastStart;
        private bool _isComputerLocked;
        private VirtualMemoryType _virtualMemoryType;
        private int _virtualMemorySizeMb;
        private CpuAvgLoad _cpuLoad;
        private VsRuntime _vsRuntimes;
        private bool _dotNetVersionOk;
        private DateTime _lastRefreshUtc;

        /// <summary>
        /// Creates the three lists empty and sets VsRuntimes to a new all-false VsRuntime.
        /// MemoryStatus and CpuLoad stay null, so IsValid on a fresh instance returns false until
        /// MemoryStatus is assigned.
        /// </summary>
        public SystemStatus()
        {
            CpuStatusList = new List<CpuStatus>();
            GpuStatusList = new List<GpuStatus>();
            DriveStatusList = new List<DriveStatus>();
            VsRuntimes = new VsRuntime();
        }

        /// <summary>
        /// Each ProtoMember number is that member's wire tag, and stored or sent data is matched by
        /// tag, not by name. Keep every number fixed.
        /// </summary>
        [DataMember]
        [ProtoMember(1)]
        public string OperatingSystem
        {
            get { return _operatingSystem; }
            set { _operatingSystem = value; }
        }

        [DataMember]
        [ProtoMember(2)]
        public string MachineName
        {
            get { return _machineName; }
            set { _machineName = value; }
        }

        [DataMember]
        [ProtoMember(3)]
        public bool IsAdminProcess
        {
            get { return _isAdminProcess; }
            set { _isAdminProcess = value; }
        }


        [DataMember]
        [ProtoMember(4)]
        public bool IsService
        {
            get { return _isService; }
            set { _isService = value; }
        }

        [DataMember]
        [ProtoMember(5)]
        public int WindowsUptimeSeconds
        {
            get { return _windowsUptimeSeconds; }
            set { _windowsUptimeSeconds = value; }
        }

        [DataMember]
        [ProtoMember(6)]
        public long IdleTimeMs
        {
            get { return _idleTimeMs; }
            set { _idleTimeMs = value; }
        }

        [DataMember]
        [ProtoMember(7)]
        public string DotNetVersion
        {
            get { return _dotNetVersion; }
            set { _dotNetVersion = value; }
        }

        [DataMember]
        [ProtoMember(8)]
        public List<CpuStatus> CpuStatusList
        {
            get { return _cpuStatusList; }
            set { _cpuStatusList = value; }
        }

        [DataMember]
        [ProtoMember(9)]
        public List<GpuStatus> GpuStatusList
        {
            get { return _gpuStatusList; }
            set { _gpuStatusList = value; }
        }

        [DataMember]
        [ProtoMember(10)]
        public MemoryStatus MemoryStatus
        {
            get { return _memoryStatus; }
            set { _memoryStatus = value; }
        }

        [DataMember]
        [ProtoMember(11)]
        public List<DriveStatus> DriveStatusList
        {
            get { return _driveStatusList; }
            set { _driveStatusList = value; }
        }

        [DataMember]
        [ProtoMember(12)]
        public string AmdDriverVersion
        {
            get { return _amdDriverVersion; }
            set { _amdDriverVersion = value; }
        }

        [DataMember]
        [ProtoMember(13)]
        public string NvidiaDriverVersion
        {
            get { return _nvidiaDriverVersion; }
            set { _nvidiaDriverVersion = value; }
        }

        /// <summary>
        /// Tags jump from 13 to 15, so no member of this contract uses tag 14.
        /// </summary>
        [DataMember]
        [ProtoMember(15)]
        public bool IsLinux
        {
            get { return _isLinux; }
            set { _isLinux = value; }
        }

        [DataMember]
        [ProtoMember(16)]
        public bool IsUserLoggedOn
        {
            get { return _isUserLoggedOn; }
            set { _isUserLoggedOn = value; }
        }

        /// <summary>
        /// DataContract takes the member name from the property, not from the differently named
        /// backing field. Renaming the property therefore changes the DataContract wire name, while
        /// protobuf still matches it by tag 17.
        /// </summary>
        [DataMember]
        [ProtoMember(17)]
        public int MiningSoftwareSecondsSinceLastStart
        {
            get { return _minerProcessSecondsSinceLastStart; }
            set { _minerProcessSecondsSinceLastStart = value; }
        }

        [DataMember]
        [ProtoMember(18)]
        public bool IsComputerLocked
        {
            get { return _isComputerLocked; }
            set { _isComputerLocked = value; }
        }

        [DataMember]
        [ProtoMember(19)]
        public VirtualMemoryType VirtualMemoryType
        {
            get { return _virtualMemoryType; }
            set { _virtualMemoryType = value; }
        }

        [DataMember]
        [ProtoMember(20)]
        public int VirtualMemorySizeMb
        {
            get { return _virtualMemorySizeMb; }
            set { _virtualMemorySizeMb = value; }
        }

        [DataMember]
        [ProtoMember(21)]
        public CpuAvgLoad CpuLoad
        {
            get { return _cpuLoad; }
            set { _cpuLoad = value; }
        }

        /// <summary>
        /// This property and the three after it have no DataMember or ProtoMember, so neither
        /// serializer writes them. A receiving copy never gets the sender's values for them.
        /// </summary>
        public VsRuntime VsRuntimes
        {
            get { return _vsRuntimes; }
            set { _vsRuntimes = value; }
        }

        /// <summary>
        /// Computed from IsLinux alone, with no stored state. IsLinux false, which is also its
        /// default, gives true, so every non-Linux system reports as Windows.
        /// </summary>
        public bool IsWindows
        {
            get { return !IsLinux; }
        }

        public bool DotNetVersionOk
        {
            get { return _dotNetVersionOk; }
            set { _dotNetVersionOk = value; }
        }

        public DateTime LastRefreshUtc
        {
            get { return _lastRefreshUtc; }
            set { _lastRefreshUtc = value; }
        }

        /// <summary>
        /// Checks only the three lists and MemoryStatus. Strings, CpuLoad and VsRuntimes may still
        /// be null when this returns true, and assigning null to any list makes it return false.
        /// </summary>
        public bool IsValid()
        {
            return CpuStatusList != null && GpuStatusList != null && MemoryStatus != null && DriveStatusList != null;
        }
    }

    /// <summary>
    /// Plain holder for five boolean flags, all false after construction. Neither this type nor
    /// SystemStatus.VsRuntimes carries any serialization attribute.
    /// </summary>
    public class VsRuntime
    {
        private bool _vCR110;
        private bool _vCR120;
        private bool _vCR140;
        private bool _vS2017;
        private bool _vS2019;

        public VsRuntime()
        {
        }

        public bool VCR110
        {
            get { return _vCR110; }
            set { _vCR110 = value; }
        }

        public bool VCR120
        {
            get { return _vCR120; }
            set { _vCR120 = value; }
        }

        public bool VCR140
        {
            get { return _vCR140; }
            set { _vCR140 = value; }
        }

        public bool VS2017
        {
            get { return _vS2017; }
            set { _vS2017 = value; }
        }

        public bool VS2019
        {
            get { return _vS2019; }
            set { _vS2019 = value; }
        }
    }
}
