using System.Runtime.Serialization;
using ProtoBuf;

namespace CaldeRia.Infrastructure.Components.Currency
{
    /// <summary>
    /// Plain numbers, not flags. Combining with | yields another member: Generic | PreDefined is 3,
    /// which is UserDefined.
    /// </summary>
    [ProtoContract]
    [DataContract]
    public enum CoinClass
    {
        [EnumMember]
        [ProtoEnum]
        None = 0x0,

        [EnumMember]
        [ProtoEnum]
        Generic = 0x1, //Generic by algorithm

        [EnumMember]
        [ProtoEnum]
        PreDefined = 0x2,

        [EnumMember]
        [ProtoEnum]
        UserDefined = 0x3,
        Coin = PreDefined,
        Algo = Generic,
        CoinUser = UserDefined,
        /// <summary>
        /// Not a coin of the list: a named special entry (e.g. an unspecified coin).
        /// </summary>
        [EnumMember]
        [ProtoEnum]
        Special = 0x4,
        Unknown = None,
        MineableCoin60sec = PreDefined,
        Stratum = Generic
    }
}
