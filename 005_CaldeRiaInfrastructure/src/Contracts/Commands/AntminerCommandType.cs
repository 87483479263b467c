/*
 * A plain int enum with consecutive values 0 to 23 and no serialization attributes. Several of its
 * names also appear in BatchMinerCommandType with other numbers; DefaultPools is 2 here but 1
 * there. Convert between the two enums by name, not by cast.
 */
namespace CaldeRia.Infrastructure.Contracts.Commands
{
    public enum AntminerCommandType
    {
        Frequency = 0,
        ApiAccess = 1,
        DefaultPools = 2,
        DefaultPoolsWeb = 3,
        DefaultPoolsAuto = 4,
        UpdateFirmware = 5,
        ChangeWebPassword = 6,
        CustomWebCommand = 7,
        CustomConfigProperties = 8,
        AmfBackup = 9,
        AmfRestore = 10,
        AmfProfile = 11,
        InnosiliconTuning = 12,
        AntminerS15Tuning = 13,
        RebootWebProgress = 14,
        RebootProgressAuto = 15,
        Network = 16,
        PropertyLedFlashOn = 17,
        PropertyLedFlashOff = 18,
        PropertySleepModeOn = 19,
        PropertySleepModeOff = 20,
        WhatsminerConfigure = 21,
        AuradineTuning = 22,
        BosTuning = 23,
    }
}
