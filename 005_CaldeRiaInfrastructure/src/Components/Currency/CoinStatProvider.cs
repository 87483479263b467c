using ProtoBuf;

namespace CaldeRia.Infrastructure.Components.Currency
{
    /// <summary>
    /// Protobuf stores these explicit numbers, so keep them and give a new provider the next value,
    /// 0x8.
    /// </summary>
    [ProtoContract]
    public enum CoinStatProvider
    {
        [ProtoEnum]
        None = 0x0,

        [ProtoEnum]
        WhatToMine = 0x1,

        [ProtoEnum]
        CoinChoose = 0x2,

        [ProtoEnum]
        CoinWarz = 0x3,

        [ProtoEnum]
        WhatMine = 0x4,

        [ProtoEnum]
        CoinCalculatorsIo = 0x5,

        [ProtoEnum]
        CalcMinerInfo = 0x6,

        [ProtoEnum]
        CoinToMine = 0x7,

        [ProtoEnum]
        CoinStatsApi = 0x8,

        [ProtoEnum]
        MinePoolStats = 0x9,

        [ProtoEnum]
        NicehashApi = 0xA,

        WhatToMineApi = WhatToMine,

        c2m = CoinToMine,
    }
}
