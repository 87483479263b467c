/*
 * Protobuf pool kinds Single 0, Group 1 and StaticTest 2; Custom and SinglePool are aliases equal
 * to Single.
 */
using ProtoBuf;
using System;

namespace CaldeRia.Infrastructure.Contracts.Pool
{
    [ProtoContract]
    public enum PoolType
    {
        [ProtoEnum]
        Single,

        [ProtoEnum]
        Group,

        [ProtoEnum]
        StaticTest,

        Custom = Single,

        SinglePool = Single,
    }
}
