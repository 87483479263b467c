/*
 * Bit flags choosing export fields; each member is one bit, so sets combine with |, e.g. HashRate
 * | Power gives 1 + 32 = 33.
 */
using System;
using System.Runtime.CompilerServices;

namespace CaldeRia.Infrastructure.Entities.Data
{
    [Flags]
    public enum ExportFieldType
    {
        None = 0,

        HashRate = 1 << 0,
        Temperature = 1 << 1,
        Revenue = 1 << 2,
        Profit = 1 << 3,
        Uptime = 1 << 4,
        Power = 1 << 5,
        EnergyConsumption = 1 << 6,
        RecordedUptime = 1 << 7,
        AsicDescription = 1 << 8,
        ProfitProfile = 1 << 9,
        PoolWorker = 1 << 10,
        RemoteHost = 1 << 11,
        MacAddress = 1 << 12,
        DeviceCount = 1 << 13,
        ExtraTemp = 1 << 14,
        /// <summary>
        /// Alias for HashRate on bit 0, not an additional field.
        /// </summary>
        Hashrate = HashRate,
    }
}
