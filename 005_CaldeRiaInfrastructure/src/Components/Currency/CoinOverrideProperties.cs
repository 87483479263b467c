/*
 * Bit flags marking which coin stat fields are overridden; values combine, so Difficulty plus
 * Reward gives 0x3.
 */
using ProtoBuf;

namespace CaldeRia.Infrastructure.Components.Currency
{
    [ProtoContract]
    [System.Flags]
    public enum CoinOverrideProperties
    {
        [ProtoEnum]
        None = 0x0,

        [ProtoEnum]
        Difficulty = 0x1,

        [ProtoEnum]
        Reward = 0x2,

        [ProtoEnum]
        BlockTime = 0x4,

        [ProtoEnum]
        NetHash = 0x8,

        [ProtoEnum]
        Value = 0x10,

        [ProtoEnum]
        ValueUsd = 0x20,

        /// <summary>
        /// ValueBtc is an alias of Value (0x10) and has no ProtoEnum attribute of its own.
        /// </summary>
        ValueBtc = Value,
    }
}
