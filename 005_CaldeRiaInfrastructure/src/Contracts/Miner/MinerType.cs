/*
 * Only two values exist, Managed (0) and External (1). Every alias resolves to one of them: Cpu
 * and Profit to Managed, Asic and Cgminer to External.
 */
using System.Runtime.Serialization;

namespace CaldeRia.Infrastructure.Contracts.Miner
{
    [DataContract]
    [ProtoBuf.ProtoContract]
    public enum MinerType
    {
        [EnumMember]
        [ProtoBuf.ProtoEnum]
        Managed = 0,
        [EnumMember]
        [ProtoBuf.ProtoEnum]
        External = 1,
        ManagedMiner = Managed,
        Local = Managed,
        Executable = Managed,
        Profit = Managed,
        CryptoCurrency = Managed,
        Asic = External,
        Cgminer = External,
        Cpu = Managed
    }
}
