/*
 * Miner-level commands as a Flags long, one bit per command, so one value can hold several
 * commands and be tested with HasFlag or a mask. For example, Start | Restart is 0x4 | 0x10 =
 * 0x14. Bits 0 to 30 are built with int shifts and bits 31 to 53 with long shifts. The trailing
 * names are aliases that add no bits.
 */
using System;
using System.Runtime.Serialization;

namespace CaldeRia.Infrastructure.Contracts.Commands
{
    [DataContract]
    [ProtoBuf.ProtoContract]
    [Flags]
    public enum MinerCommandType : long
    {
        [EnumMember]
        [ProtoBuf.ProtoEnum]
        None = 0x0,
        [EnumMember]
        [ProtoBuf.ProtoEnum]
        Add = 1 << 0,
        [EnumMember]
        [ProtoBuf.ProtoEnum]
        Remove = 1 << 1,
        [EnumMember]
        [ProtoBuf.ProtoEnum]
        Start = 1 << 2,
        [EnumMember]
        [ProtoBuf.ProtoEnum]
        Stop = 1 << 3,
        [EnumMember]
        [ProtoBuf.ProtoEnum]
        Restart = 1 << 4,
        [EnumMember]
        [ProtoBuf.ProtoEnum]
        Reboot = 1 << 5,
        [EnumMember]
        [ProtoBuf.ProtoEnum]
        EnableFailoverOnly = 1 << 6,
        [EnumMember]
        [ProtoBuf.ProtoEnum]
        DisableFailoverOnly = 1 << 7,
        [EnumMember]
        [ProtoBuf.ProtoEnum]
        PoolCommand = 1 << 8,
        [EnumMember]
        [ProtoBuf.ProtoEnum]
        DeviceCommand = 1 << 9,
        /// <summary>
        /// PoolSwitch, like the other unmarked bits below, has neither EnumMember nor ProtoEnum, so
        /// it is outside the set of names the data contract lists.
        /// </summary>
        PoolSwitch = 1 << 10,
        [EnumMember]
        [ProtoBuf.ProtoEnum]
        Upgrade = 1 << 11,
        [EnumMember]
        [ProtoBuf.ProtoEnum]
        ApiCommand = 1 << 12,
        EnableExternal = 1 << 13,
        DisableExternal = 1 << 14,
        Properties = 1 << 15,
        [EnumMember]
        [ProtoBuf.ProtoEnum]
        SshCommand = 1 << 16,
        [EnumMember]
        [ProtoBuf.ProtoEnum]
        Diagnostics = 1 << 17,
        StartNoSwitch = 1 << 18,
        /// <summary>
        /// Benchmark jumps to bit 20, leaving 1 &lt;&lt; 19 unnamed. A value with that bit set
        /// prints as a number.
        /// </summary>
        [EnumMember]
        [ProtoBuf.ProtoEnum]
        Benchmark = 1 << 20,
        [EnumMember]
        [ProtoBuf.ProtoEnum]
        RemoteAdminCommand = 1 << 21,
        [EnumMember]
        [ProtoBuf.ProtoEnum]
        CleanupSoftware = 1 << 22,
        [EnumMember]
        [ProtoBuf.ProtoEnum]
        DiagnosticsGpu = 1 << 23,
        [EnumMember]
        [ProtoBuf.ProtoEnum]
        RemoteCommand = 1 << 24,
        [EnumMember]
        [ProtoBuf.ProtoEnum]
        Shutdown = 1 << 25,
        [EnumMember]
        [ProtoBuf.ProtoEnum]
        Help = 1 << 26,
        [EnumMember]
        [ProtoBuf.ProtoEnum]
        SendKeys = 1 << 27,
        [EnumMember]
        [ProtoBuf.ProtoEnum]
        ApiReport = 1 << 28,
        [EnumMember]
        [ProtoBuf.ProtoEnum]
        ClearCommandQueue = 1 << 29,
        [EnumMember]
        [ProtoBuf.ProtoEnum]
        UpgradeAsic = 1 << 30,
        /// <summary>
        /// From bit 31 on, the shift uses 1L. The int constant 1 &lt;&lt; 31 is int.MinValue, which
        /// widens to 0xFFFFFFFF80000000 and would set bits 31 to 63 at once.
        /// </summary>
        ViewDetails = 1L << 31,
        DefineCoin = 1L << 32,
        SaveHashrate = 1L << 33,
        EditProfitProfile = 1L << 34,
        ConvertToManaged = 1L << 35,
        ConvertToProfit = 1L << 36,
        RestartNoSwitch = 1L << 37,
        RemoteProxySwitch = 1L << 38,
        PoolAdd = 1L << 39,
        BulkEdit = 1L << 40,
        EnableHost = 1L << 41,
        DisableHost = 1L << 42,
        Tags = 1L << 43,
        MiningHistory = 1L << 44,
        ClockingProfile = 1L << 45,
        OpenSupport = 1L << 46,
        FirmwareMiningProfile = 1L << 47,
        ChangeTemplate = 1L << 48,
        ChangeExternalTemplate = 1L << 49,
        PauseMining = 1L << 50,
        ResumeMining = 1L << 51,
        DefaultPools = 1L << 52,
        ReenableProfitSwitch = 1L << 53,
        /// <summary>
        /// Aliases reuse existing bits, and some chain through other aliases. StartConnection is
        /// EnableHost (bit 41), and the license-disable alias two lines below is DisableConnection,
        /// which is itself DisableExternal (bit 14).
        /// </summary>
        StartCommand = Start,
        StopCommand = Stop,
        RestartCommand = Restart,
        RebootCommand = Reboot,
        UpgradeCommand = Upgrade,
        UpgradeAsicCommand = UpgradeAsic,
        EnableConnection = EnableExternal,
        DisableConnection = DisableExternal,
        StartConnection = EnableHost,
        StopConnection = DisableHost,
        DisableCaldeRiaLicenseCommand = DisableConnection,
        TryReEnableBadminerLicenseCommand = EnableConnection,
        StartMiner = Start,
        StopMiner = Stop,
        RebootComputer = Reboot,
        ShutdownComputer = Shutdown,
        EmulateKeyPress = SendKeys,
        AdvancedMinerDll = Help,
        /// <summary>
        /// ToggleDebugOutput shares bit 23 with DiagnosticsGpu, and RestartPC shares bit 17 with
        /// Diagnostics, so a mask test cannot tell either pair apart.
        /// </summary>
        ToggleDebugOutput = DiagnosticsGpu,
        RestartPC = Diagnostics
    }
}
