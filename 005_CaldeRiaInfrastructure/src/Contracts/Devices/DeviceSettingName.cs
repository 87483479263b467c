/*
 * Identifies each tunable device setting by name for DataContract serialization. The first block
 * covers intensity, clock, fan, power, voltage, thermal and kernel parameters. The Clay-prefixed
 * block repeats several of those, such as intensity, engine clock, memory clock, powertune,
 * voltage and fan limits, as separate names. No member has an explicit value, so numbers follow
 * declaration order and inserting a member shifts every later number. Name-based DataContract
 * output is unaffected by this, but any stored integer values would then map to different
 * settings.
 */
namespace CaldeRia.Infrastructure.Contracts.Devices
{
    using global::System.Runtime.Serialization;
    using ProtoBuf;

    [DataContract]
    public enum DeviceSettingName
    {
        [EnumMember]
        Intensity,
        [EnumMember]
        RawIntensity,
        [EnumMember]
        XIntensity,
        [EnumMember]
        GpuEngine,
        [EnumMember]
        GpuFan,
        [EnumMember]
        GpuMemclock,
        [EnumMember]
        GpuPowertune,
        [EnumMember]
        AutoFan,
        [EnumMember]
        AutoGpu,
        [EnumMember]
        GpuVoltage,
        [EnumMember]
        Vectors,
        [EnumMember]
        Worksize,
        [EnumMember]
        LookupGap,
        [EnumMember]
        ThreadConcurrency,
        [EnumMember]
        Shaders,
        [EnumMember]
        TempCutoff,
        [EnumMember]
        TempOverheat,
        [EnumMember]
        TempTarget,
        [EnumMember]
        GpuThreads,
        [EnumMember]
        GpuPlatform,
        [EnumMember]
        GpuDyninterval,

        // Claymore
        [EnumMember]
        ClayEthAlgorithmMode,
        [EnumMember]
        ClayEthIntensity,
        [EnumMember]
        ClayInitSerialization,
        [EnumMember]
        ClayDualIntensity,
        [EnumMember]
        ClayWatchdog,
        [EnumMember]
        ClayRestartMode,
        [EnumMember]
        ClayLowIntensityMode,
        [EnumMember]
        ClayTargetGpuTemp,
        [EnumMember]
        ClayReduceDualIntensity,
        [EnumMember]
        ClayReduceIntensity,
        [EnumMember]
        ClayStopGpuTemp,
        [EnumMember]
        ClayFanMax,
        [EnumMember]
        ClayFanMin,
        [EnumMember]
        ClayGpuEngine,
        [EnumMember]
        ClayGpuMemClock,
        [EnumMember]
        ClayGpuPowertune,
        [EnumMember]
        ClayGpuVoltage,
        [EnumMember]
        ClayGpuMemVoltage,
        /// <summary>
        /// Gpu comes after the Clay-prefixed block, so it has the highest number in declaration
        /// order.
        /// </summary>
        [EnumMember]
        Gpu
    }
}
