/*
 * Holds the enums shared across device models: chip colors, cooling modes, setting keys, device
 * types, a version bit set, API access scopes, work modes and an auto-tune choice. All of them
 * except AmfVersion carry DataContract and protobuf attributes. Most members take implicit
 * sequential values starting at 0, so the first member is the default of its type. Inserting or
 * reordering members changes the numeric value of every later member.
 */
namespace CaldeRia.Infrastructure.Contracts.ASIC
{
    #region Usings

    using global::System;
    using global::System.Runtime.Serialization;

    using ProtoBuf;

    #endregion

    /// <summary>
    /// Red is 0 and therefore the default. The values rise in declaration order up to DarkGreen at
    /// 3.
    /// </summary>
    [Serializable]
    [DataContract]
    [ProtoContract(ImplicitFields = ImplicitFields.AllPublic)]
    public enum AmfChipColor
    {
        [EnumMember] Red,

        [EnumMember] Orange,

        [EnumMember] Green,

        [EnumMember] DarkGreen
    }

    /// <summary>
    /// Automatic is 0, so an unset value reads as Automatic.
    /// </summary>
    [Serializable]
    [DataContract]
    [ProtoContract(ImplicitFields = ImplicitFields.AllPublic)]
    public enum AmfCoolingType
    {
        [EnumMember] Automatic,

        [EnumMember] Manual,

        [EnumMember] Immersion
    }

    /// <summary>
    /// Keys for individual settings, numbered implicitly from PoolUrl1 = 0. The pool entries come
    /// in url, user and pass triplets at 0–2, 3–5 and 6–8.
    /// </summary>
    [Serializable]
    [DataContract]
    [ProtoContract(ImplicitFields = ImplicitFields.AllPublic)]
    public enum AmfParamType
    {
        [EnumMember] PoolUrl1,

        [EnumMember] PoolUser1,

        [EnumMember] PoolPass1,

        [EnumMember] PoolUrl2,

        [EnumMember] PoolUser2,

        [EnumMember] PoolPass2,

        [EnumMember] PoolUrl3,

        [EnumMember] PoolUser3,

        [EnumMember] PoolPass3,

        [EnumMember] FanCtrl,

        [EnumMember] FanPwm,

        /// <summary>
        /// Freq through Freq3 are 11–14. Freq4 is 51, and Freq5 through Freq9 are 53–57, so the
        /// numbered variants of one key are not contiguous.
        /// </summary>
        [EnumMember] Freq,

        [EnumMember] Freq1,

        [EnumMember] Freq2,

        [EnumMember] Freq3,

        [EnumMember] Voltage,

        [EnumMember] Voltage1,

        [EnumMember] Voltage2,

        [EnumMember] Voltage3,

        [EnumMember] FanRpmOff,

        [EnumMember] ChipFreq,

        [EnumMember] ChipFreq1,

        [EnumMember] ChipFreq2,

        [EnumMember] ChipFreq3,

        [EnumMember] AutoDownScale,

        [EnumMember] AutoDownScaleWatch,

        [EnumMember] AutoDownScaleWatchTimer,

        [EnumMember] AutoDownScaleTimer,

        [EnumMember] AutoDownScaleAfter,

        [EnumMember] AutoDownScaleStep,

        [EnumMember] AutoDownScaleMin,

        [EnumMember] AutoDownScalePrec,

        [EnumMember] AutoDownScaleProfile,

        [EnumMember] AutoDownScaleProfile17,

        [EnumMember] AutoDownScaleResetProfile,

        [EnumMember] MinHr,

        [EnumMember] AsicBoost,

        [EnumMember] TempOff,

        [EnumMember] Altdf,

        [EnumMember] AutoDownScaleHw,

        [EnumMember] MaxX,

        [EnumMember] TriggerReboot,

        [EnumMember] TargetTemp,

        [EnumMember] SilentStart,

        [EnumMember] Altdfno,

        [EnumMember] AutoDownScaleReboot,

        [EnumMember] NoBeeper,

        [EnumMember] NoTempOverCtrl,

        [EnumMember] PreSave,

        [EnumMember] Name,

        [EnumMember] EnableSsh,

        /// <summary>
        /// Voltage4 at 52 sits between Freq4 and Freq5 rather than after Voltage3 at 18.
        /// </summary>
        [EnumMember] Freq4,

        [EnumMember] Voltage4,

        [EnumMember] Freq5,

        [EnumMember] Freq6,

        [EnumMember] Freq7,

        [EnumMember] Freq8,

        [EnumMember] Freq9,

        [EnumMember] DisableUnbalanced,

        [EnumMember] DisableVoltcheck,

        [EnumMember] AutoDownscaleFail,

        [EnumMember] AutoDownscaleOverheat,

        [EnumMember] WarmupChips,

        [EnumMember] UserMinFreq,

        [EnumMember] UserMaxFreq,

        [EnumMember] UserMinVolt,

        [EnumMember] UserMaxVolt,

        [EnumMember] UserVoltStep,

        [EnumMember] UserMaxRounds,

        [EnumMember] AutofixPeriod,

        [EnumMember] ChainBreakProt,

        [EnumMember] ProfileAutoSwitching,

        [EnumMember] LowerProfileIfTuningFails,

        [EnumMember] LowerProfileIfTempAbove,

        [EnumMember] LowerProfileIfFanPwmAbove,

        [EnumMember] RaiseProfileIfFanPwmBelow,

        [EnumMember] RaiseProfileIfTempBelow,

        [EnumMember] RaiseProfileUpTo,

        [EnumMember] IgnoreMinimumVoltageLimit,

        [EnumMember] HotelFee,

        [EnumMember] NoSensors,

        [EnumMember] LpmMode,

        [EnumMember] V3_CoolingMode,

        [EnumMember] V3_TargetTemp,

        [EnumMember] V3_FanSpeed,

        [EnumMember] V3_SilentStart,

        [EnumMember] V3_AutoswitchProfiles,

        [EnumMember] V3_LowerPresetIfTemperatureIsHigher,

        [EnumMember] V3_RaisePresetIfTemperatureIsLower,

        [EnumMember] V3_LowerPresetIfCoolerSpeedIsHigher,

        [EnumMember] V3_RaisePresetIfCoolerSpeedIsLower,

        [EnumMember] V3_LowerPresetOnAutoTuningFailure,

        [EnumMember] V3_DontRaisePresetAbove,

        [EnumMember] V3_RestartMiningIfHashrateIsLower,

        [EnumMember] V3_AutofixInefficientChipsEvery,

        [EnumMember] V3_ChipsCriticalTemperature,

        [EnumMember] V3_CheckBalanceOfVoltageDomains,

        [EnumMember] V3_PreheatChipsAtStartup,

        [EnumMember] V3_IgnoreMinimumVoltageInPresets,

        [EnumMember] V3_CheckIntegrityOfChains,

        [EnumMember] V3_CheckVoltageSetting,

        [EnumMember] V3_AdaptVoltageToTemperature,

        [EnumMember] V3_QuickStart,

        [EnumMember] V3_PowerSupplyIsModified,

        [EnumMember] V3_GlobalVolt,

        [EnumMember] V3_GlobalFreq,

        [EnumMember] V3_MaxRestartAttempts,

        [EnumMember] V3_StartupVoltageOffset,

        [EnumMember] V3_TunerBadChipHashrateThreshold,

        [EnumMember] V3_HotelFeeEnabled,

        [EnumMember] V3_HotelFeeUrl,

        [EnumMember] V3_HotelFeeWorker,

        [EnumMember] V3_HotelFeePercent,

        /// <summary>
        /// ProfileId is the last member, at 113.
        /// </summary>
        [EnumMember] ProfileId
    }

    /// <summary>
    /// Only this enum and the profile enums reserve -1. AntminerS9 is pinned to 0, and each later
    /// member adds one.
    /// </summary>
    [Serializable]
    [DataContract]
    [ProtoContract(ImplicitFields = ImplicitFields.AllPublic)]
    public enum AmfType
    {
        /// <summary>
        /// Because None is -1, default(AmfType) is AntminerS9 rather than None.
        /// </summary>
        [EnumMember] None = -1,

        [EnumMember] AntminerS9 = 0,

        [EnumMember] AntminerT9p,

        [EnumMember] AntminerL3p,

        [EnumMember] AntminerS17,

        [EnumMember] AntminerT17,

        [EnumMember] AntminerS9Dual,

        [EnumMember] AntminerS17p,

        [EnumMember] AntminerT17p,

        [EnumMember] AntminerS19,

        [EnumMember] AntminerS19p,

        [EnumMember] AntminerS19j,

        [EnumMember] AntminerS19jp,

        [EnumMember] AntminerT19,

        [EnumMember] AntminerS19plus,

        [EnumMember] AntminerS19i,

        [EnumMember] AntminerS19_88,

        [EnumMember] AntminerS19a,

        [EnumMember] AntminerS19ap,

        [EnumMember] AntminerS19jpa,

        [EnumMember] AntminerS19pa,

        [EnumMember] AntminerS19xp,

        [EnumMember] AntminerL7,

        [EnumMember] AntminerS19jpp,

        [EnumMember] AntminerS19_126,

        [EnumMember] AntminerS19ph,

        [EnumMember] AntminerS19pph,

        [EnumMember] AntminerS19h,

        [EnumMember] AntminerS19kp,

        [EnumMember] AntminerS19xph,

        [EnumMember] AntminerS21,

        [EnumMember] AntminerS21h,

        [EnumMember] AntminerT21,

        [EnumMember] AntminerT19h,

        /// <summary>
        /// This is the last member, at 33. The trailing comma after it is legal C#.
        /// </summary>
        [EnumMember] AntminerS19jplus,
    }

    /// <summary>
    /// A Flags bit set rather than a list of choices. All is Classic | V300 = 3, so a test needs a
    /// bitwise check such as (v &amp; AmfVersion.V300) != 0, and an equality test against V300
    /// fails for All. None is 0.
    /// </summary>
    [Serializable]
    [Flags]
    public enum AmfVersion
    {
        None = 0,

        Classic = 1,

        V300 = 2,

        All = Classic | V300
    }

    /// <summary>
    /// ThisComputer is 0 and therefore the default. Custom is 3.
    /// </summary>
    [Serializable]
    [DataContract]
    [ProtoContract(ImplicitFields = ImplicitFields.AllPublic)]
    public enum ApiAccessType
    {
        [EnumMember] ThisComputer,

        [EnumMember] ThisNetwork,

        [EnumMember] Any,

        [EnumMember] Custom
    }

    /// <summary>
    /// Normal 0, Sleep 1, LowPower 2, Turbo 3.
    /// </summary>
    [Serializable]
    [DataContract]
    [ProtoContract(ImplicitFields = ImplicitFields.AllPublic)]
    public enum AsicWorkMode
    {
        [EnumMember] Normal,

        [EnumMember] Sleep,

        [EnumMember] LowPower,

        [EnumMember] Turbo,

        /// <summary>
        /// Low and High are aliases with the values 2 and 3. They lack EnumMember, so DataContract
        /// serialization uses only the LowPower and Turbo names for those values, and ToString on 2
        /// or 3 may give either name.
        /// </summary>
        Low = LowPower,

        High = Turbo
    }

    /// <summary>
    /// Efficient is 0 and therefore the default. Performance is 3.
    /// </summary>
    [Serializable]
    [DataContract]
    [ProtoContract(ImplicitFields = ImplicitFields.AllPublic)]
    public enum InnosiliconAutoTune
    {
        [EnumMember] Efficient,

        [EnumMember] Balanced,

        [EnumMember] Factory,

        [EnumMember] Performance
    }
}
