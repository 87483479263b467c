/*
 * 64-bit flag set of online services, one bit per service, so several can be combined and tested
 * in a single long value.
 */
using System;

namespace CaldeRia.Infrastructure.Intelligence
{
    [Flags]
    public enum OnlineServiceType : long
    {
        None = 0,

        Betarigs = 1L << 0,
        TradeMyBit = 1L << 1,
        NiceHash = 1L << 2,
        MiningRigRentals = 1L << 3,
        WafflePool = 1L << 4,
        WestHash = 1L << 5,
        LtcRabbit = 1L << 6,
        LeaseRig = 1L << 7,
        TradeMyBitSinglePool = 1L << 8,
        Yaamp = 1L << 9,
        Hamsterpool = 1L << 10,
        WePayBtc = 1L << 11,
        Zpool = 1L << 12,
        Cryptopool = 1L << 13,
        MiningPoolHub = 1L << 14,
        GranatGas = 1L << 15,
        HashRefinery = 1L << 16,
        AHashPool = 1L << 17,
        ZergPool = 1L << 18,
        D3Pool = 1L << 19,
        MiningDutch = 1L << 20,
        Custom = 1L << 21,
        Blazepool = 1L << 22,
        BlockMasters = 1L << 23,
        MultiPoolUs = 1L << 24,
        Mpos = 1L << 25,
        NlPool = 1L << 26,
        NicehashNew = 1L << 27,
        ProHashing = 1L << 28,
        Luxor = 1L << 29,
        F2Pool = 1L << 30,
        Ethermine = 1L << 31,
        HiveOnPool = 1L << 32,
        MagicPool = 1L << 33,
        BothMiner = 1L << 34,
        MinerStats = 1L << 35,
        MiningBlackRock = 1L << 36,
        PoolStats = 1L << 37,
        Profitability = 1L << 38,
        WhatToMine = 1L << 39,
        YiiMp = 1L << 40,

        /// <summary>
        /// Unknown, like NONE, equals None (0), so HasFlag with it is always true.
        /// </summary>
        Unknown = None,


        /// <summary>
        /// All combines only the thirteen members listed here, not every service; for example
        /// NiceHash | Zpool alone is 4 + 4096 = 4100.
        /// </summary>
        All = NiceHash
                | Zpool
                | Cryptopool
                | MiningPoolHub
                | ZergPool
                | MiningDutch
                | MultiPoolUs
                | NicehashNew
                | ProHashing
                | Luxor
                | F2Pool
                | HiveOnPool
                | MagicPool,
        NONE = None,
        ETHERMINE = Ethermine,
        /// <summary>
        /// These aliases reuse existing bits and add no service; Pool is F2Pool's bit 30.
        /// </summary>
        Pool = F2Pool,
        PoolBalanceNicehashNew = NicehashNew,
        PoolBalanceNl = NlPool,
        PoolBalanceProHashing = ProHashing,
        BalanceMiningPoolHub = MiningPoolHub,
        /// <summary>
        /// Further services continue from bit 41 up to bit 46, leaving bits 47 to 63 unused.
        /// </summary>
        ViaBtc = 1L << 41,
        YiimpShortUrls = 1L << 42,
        YiimpLongUrls = 1L << 43,
        YiimpExport = 1L << 44,
        YiimpWebService = 1L << 45,
        BalancesExt = 1L << 46
    }
}
