/*
 * Flag enum for the kind of coin value meant: stat properties, a profit value or a profit factor.
 * The later names are aliases of these three.
 */
using System.Runtime.Serialization;
using ProtoBuf;

namespace CaldeRia.Infrastructure.Components.Currency
{
    [ProtoContract]
    [DataContract]
    [System.Flags]
    public enum CoinValueType
    {
        /// <summary>
        /// Properties is 0, so as a flag it is the empty set, and HasFlag(Properties) is true for
        /// every value.
        /// </summary>
        [EnumMember]
        [ProtoEnum]
        Properties = 0x0,

        [EnumMember]
        [ProtoEnum]
        ProfitValue = 0x1,

        [EnumMember]
        [ProtoEnum]
        ProfitFactor = 0x2,
        Stats = Properties,
        Value = ProfitValue,
        Multiplier = ProfitFactor,
        BtcPerDayPerMhsPool = ProfitValue,
        CoinsPerDayPerMhsPool = ProfitFactor
    }
}
