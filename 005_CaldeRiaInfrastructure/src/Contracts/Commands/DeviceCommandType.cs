/*
 * Device-level commands, each a distinct bit from 0x1 to 0x4000. The enum has no Flags attribute,
 * so Enum.ToString on a combined value such as 0x3 prints the number, not a list of names.
 */
using System.Runtime.Serialization;

namespace CaldeRia.Infrastructure.Contracts.Commands
{
    [DataContract]
    [ProtoBuf.ProtoContract]
    public enum DeviceCommandType
    {
        [EnumMember]
        [ProtoBuf.ProtoEnum]
        None = 0x0,
        [EnumMember]
        [ProtoBuf.ProtoEnum]
        GpuClock = 0x1,
        [EnumMember]
        [ProtoBuf.ProtoEnum]
        GpuMemClock = 0x2,
        [EnumMember]
        [ProtoBuf.ProtoEnum]
        GpuFanPercent = 0x4,
        [EnumMember]
        [ProtoBuf.ProtoEnum]
        GpuPowertune = 0x8,
        [EnumMember]
        [ProtoBuf.ProtoEnum]
        GpuVoltage = 0x10,
        [EnumMember]
        [ProtoBuf.ProtoEnum]
        GpuIntensity = 0x20,
        [EnumMember]
        [ProtoBuf.ProtoEnum]
        GpuEnable = 0x40,
        [EnumMember]
        [ProtoBuf.ProtoEnum]
        GpuDisable = 0x80,
        [EnumMember]
        [ProtoBuf.ProtoEnum]
        GpuReset = 0x100,
        [EnumMember]
        [ProtoBuf.ProtoEnum]
        PgaEnable = 0x200,
        [EnumMember]
        [ProtoBuf.ProtoEnum]
        PgaDisable = 0x400,
        [EnumMember]
        [ProtoBuf.ProtoEnum]
        AsicEnable = 0x800,
        [EnumMember]
        [ProtoBuf.ProtoEnum]
        AsicDisable = 0x1000,
        /// <summary>
        /// All is 0x1fff, the OR of GpuClock (0x1) through AsicDisable (0x1000). CutboardPower and
        /// ResetCutboardPower lie above it, so All &amp; CutboardPower is 0. All carries no
        /// contract attributes.
        /// </summary>
        All = 0x1fff,
        [EnumMember]
        [ProtoBuf.ProtoEnum]
        CutboardPower = 0x2000,
        [EnumMember]
        [ProtoBuf.ProtoEnum]
        ResetCutboardPower = 0x4000
    }
}
