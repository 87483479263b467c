/*
 * Chooses whether revenue is computed from the current hashrate or the average hashrate.
 */
using System;


namespace CaldeRia.Infrastructure.Mining.Currency
{
    [Serializable]
    public enum RevenueCalcMethod
    {
        CurrentHashrate, 
        AvgHashrate, 
    }
}
