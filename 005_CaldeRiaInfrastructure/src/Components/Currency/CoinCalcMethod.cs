/*
 * Two ways of calculating coin figures, Difficulty or NetHash, serialisable through both
 * DataContract and ProtoBuf.
 */
using System.Runtime.Serialization;
using ProtoBuf;

namespace CaldeRia.Infrastructure.Components.Currency
{
    [ProtoContract]
    [DataContract]
    public enum CoinCalcMethod
    {
        [EnumMember]
        [ProtoEnum]
        Difficulty,

        [EnumMember]
        [ProtoEnum]
        NetHash,
    }
}
