/*
 * Flag set of summary columns; Default is 0 with no bits set, and RevenuePerMonth |
 * LowestTemperature gives 1 + 16 = 17.
 */
using System;

namespace CaldeRia.Infrastructure.Entities.Settings
{
    [Flags]
    [Serializable]
    public enum MinerGroupSummaryDisplay
    {
        Default = 0,
        RevenuePerMonth = 1 << 0,
        AverageMinerRevenue = 1 << 1,
        ProfileIdeal = 1 << 2,
        Hour24AvgHashrate = 1 << 3,
        LowestTemperature = 1 << 4,
        HashratePerformance = 1 << 5,
        RevenueProfitDayBtc = 1 << 6,
    }
}
