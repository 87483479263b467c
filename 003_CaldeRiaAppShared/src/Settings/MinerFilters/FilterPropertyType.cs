/*
 * Miner properties a filter can test, from hashrates and ASIC details to temperatures, variables
 * and miner type.
 */
namespace CaldeRia.App.Shared.Settings.MinerFilters
{
    public enum FilterPropertyType
    {
        Hashrate = 0,
        DeviceHashrate = 1,
        FirmwareVersion = 2,
        AsicVoltage = 3,
        AsicFreq = 4,
        AsicDescription = 5,
        AsicDetails = 6,
        AsicAdditional = 7,        
        AsicDeviceIdealHashrate = 8,
        ChipFailures = 9, 
        RevenueCompareIdeal = 10,
        ProfitCompareIdeal = 11, 
        Description = 12, 
        GroupName = 13, 
        FullWorkerName = 14,
        LastSuccessfulApi = 15, 
        ProfitProfile = 16, 
        Temperature = 17,
        ChipTemperature = 18,
        Uptime = 19,
        Variable = 20, 
        MacAddress = 21, 
        AvgHashrate = 22,
        CoolingMode = 23,
        ChipsCriticalTemp = 24,
        DeviceCount = 25,

        /// <summary>
        /// MinerType takes 26, directly after DeviceCount at 25; a new member should take 27 so
        /// that every value stays unique.
        /// </summary>
        MinerType = 26,
    }
}
