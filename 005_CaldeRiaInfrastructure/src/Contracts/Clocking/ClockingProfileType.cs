/*
 * Single (0) is the default of an unset field; Group is 1.
 */
using System;

namespace CaldeRia.Infrastructure.Contracts.Clocking
{
    [Serializable]
    [ProtoBuf.ProtoContract]
    public enum ClockingProfileType
    {
        [ProtoBuf.ProtoEnum]
        Single = 0,
        [ProtoBuf.ProtoEnum]
        Group = 1
    }
}
