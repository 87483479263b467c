/*
 * Defines how an info column is filled (disabled, by display properties, or by a custom
 * expression) and the catalogue of mining properties it can show. Both enums are serializable, so
 * stored numbers identify members, not their names or order.
 */
using System;

namespace CaldeRia.App.Shared.Settings.InfoColumn
{
    [Serializable]
    public enum InfoColumnType 
    {
        Disabled = 0x00,
        DisplayProperties = 0x01,
        CustomExpression = 0x02,
    }

    [Serializable]
    public enum MiningInfoType
    {
        LineBreak = 0x00, 
        AmfFirmwareVersion = 0x01,
        AmfMiningProfile = 0x02,
        AmfAsicBoost = 0x03,
        AmfChipStatus = 0x04,
        AmfCoolingMode = 0x05,
        AmfChipsCriticalTemp = 0x06,
        /// <summary>
        /// Variables is listed here but holds 0x2b, which falls between AsicAllTempSensorsPic
        /// (0x2a) and MinerName (0x2c); the values are explicit, so source order does not change
        /// the numbering.
        /// </summary>
        Variables = 0x2b,

        PoolWorker = 0x07,
        CoinPerDay = 0x08,
        ComputerUptime = 0x09,
        MiningSoftwareUpdate = 0x0a,
        MinerWorker = 0x0b,
        PowerEfficiency = 0x0c,
        PowerEfficiencyWatt = 0x0d,
        FanSpeed = 0x0e,
        MinerNotes = 0x0f,
        MiningSoftware = 0x10,
        AsicDescription = 0x11,
        AsicDetails = 0x12,
        AsicAdditional = 0x13,
        RevenuePerDayBtc = 0x14,
        ProfitPerDayBtc = 0x15,
        DeviceCount = 0x16,
        DeadDeviceCount = 0x17,
        DeviceHashrate = 0x18,
        RevenuePerDayUsd = 0x19,
        ProfitPerDayUsd = 0x1a,
        AsicVoltage = 0x1b,
        AsicFreq = 0x1c,
        AsicChipTemp = 0x1d,
        MacAddress = 0x1e,
        MiningUptimeDays30 = 0x1f,
        MiningUptimeDays1 = 0x20,
        IdealHashrate = 0x21,
        AsicIdealHashrate = 0x22,
        LastSuccessfulApi = 0x23,
        AddToWorkerName = 0x24, 
        Errors = 0x25,
        ProfitProfile = 0x26,
        RemoteHost = 0x27,

        AsicAllTempSensors = 0x28,
        AsicAllTempSensorsChip = 0x29,
        AsicAllTempSensorsPic = 0x2a,

        MinerName = 0x2c,
        MinerGroupName = 0x2d,
        MinerIp = 0x2e,
        Algorithm = 0x2f,
        /// <summary>
        /// A new member needs an unused number; 0x30 is the highest so far, so the next free one is
        /// 0x31.
        /// </summary>
        ElectricityPrice = 0x30,
    }
}
