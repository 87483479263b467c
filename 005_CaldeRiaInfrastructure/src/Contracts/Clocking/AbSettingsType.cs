/*
 * A serializable enum of the individual clock, voltage, power, fan and reset settings, numbered
 * consecutively from 0 to 27, followed by alias names that reuse those numbers. Each primary
 * member carries both data-contract and protobuf attributes. Protobuf stores the number and the
 * data contract stores the member name, so an existing member must keep both its name and its
 * number.
 */
using System;
using System.Runtime.Serialization;

namespace CaldeRia.Infrastructure.Contracts.Clocking
{
    [Serializable]
    [DataContract]
    [ProtoBuf.ProtoContract]
    public enum AbSettingsType
    {
        [EnumMember]
        [ProtoBuf.ProtoEnum]
        CoreClock = 0,
        [EnumMember]
        [ProtoBuf.ProtoEnum]
        MemoryClock = 1,
        [EnumMember]
        [ProtoBuf.ProtoEnum]
        CoreVoltage = 2,
        [EnumMember]
        [ProtoBuf.ProtoEnum]
        PowerLimit = 3,
        [EnumMember]
        [ProtoBuf.ProtoEnum]
        CoreClockBoost = 4,
        [EnumMember]
        [ProtoBuf.ProtoEnum]
        MemoryClockBoost = 5,
        [EnumMember]
        [ProtoBuf.ProtoEnum]
        CoreVoltageBoost = 6,
        [EnumMember]
        [ProtoBuf.ProtoEnum]
        FanSpeed = 7,
        [EnumMember]
        [ProtoBuf.ProtoEnum]
        FanSpeedAuto = 8,
        [EnumMember]
        [ProtoBuf.ProtoEnum]
        FanTargetTemp = 9,
        [EnumMember]
        [ProtoBuf.ProtoEnum]
        FanTargetMax = 10,
        [EnumMember]
        [ProtoBuf.ProtoEnum]
        TempLimit = 11,
        [EnumMember]
        [ProtoBuf.ProtoEnum]
        Reset = 12,
        [EnumMember]
        [ProtoBuf.ProtoEnum]
        CoreClockBoostPercent = 13,
        [EnumMember]
        [ProtoBuf.ProtoEnum]
        MemoryClockBoostPercent = 14,
        [EnumMember]
        [ProtoBuf.ProtoEnum]
        CoreVoltageLock = 15,
        [EnumMember]
        [ProtoBuf.ProtoEnum]
        MemoryVoltage = 16,
        [EnumMember]
        [ProtoBuf.ProtoEnum]
        FanCurve = 17,
        [EnumMember]
        [ProtoBuf.ProtoEnum]
        PowerLimitWatt = 18,
        [EnumMember]
        [ProtoBuf.ProtoEnum]
        SocVoltage = 19,
        [EnumMember]
        [ProtoBuf.ProtoEnum]
        SocClock = 20,
        [EnumMember]
        [ProtoBuf.ProtoEnum]
        MinVoltage = 21,
        [EnumMember]
        [ProtoBuf.ProtoEnum]
        CoreClockLock = 22,
        [EnumMember]
        [ProtoBuf.ProtoEnum]
        CoreClockMin = 23,
        [EnumMember]
        [ProtoBuf.ProtoEnum]
        MemoryClockMin = 24,
        [EnumMember]
        [ProtoBuf.ProtoEnum]
        MaxVoltage = 25,
        [EnumMember]
        [ProtoBuf.ProtoEnum]
        TargetFanPercent = 26,
        [EnumMember]
        [ProtoBuf.ProtoEnum]
        MinimumFanPercent = 27,
        /// <summary>
        /// Aliases from here down add no new values. For example, (AbSettingsType)1 equals
        /// MemoryClock, Mem, RamClock and AmdMemClock alike, and Enum.ToString on a shared value is
        /// not guaranteed to return any one of those names. Aliases carry no EnumMember, so only
        /// the primary names appear in data-contract output.
        /// </summary>
        Core = CoreClock,
        AmdCoreClock = CoreClock,
        Mem = MemoryClock,
        RamClock = MemoryClock,
        AmdMemClock = MemoryClock,
        CoreClockOffset = CoreClockBoost,
        MemoryClockOffset = MemoryClockBoost,
        Voltage = CoreVoltage,
        VoltageOffset = CoreVoltageBoost,
        MemVoltage = MemoryVoltage,
        Power = PowerLimit,
        PowerLimitPercentage = PowerLimit,
        Fan = FanSpeed,
        FanMode = FanSpeedAuto,
        TargetTemp = FanTargetTemp,
        MaximumFanPercent = FanTargetMax,
        /// <summary>
        /// RestoreSettings and ResetToFactory both resolve to Reset (12). A new setting must take
        /// 28 rather than reuse a number above.
        /// </summary>
        RestoreSettings = Reset,
        ResetToFactory = Reset,
    }
}
