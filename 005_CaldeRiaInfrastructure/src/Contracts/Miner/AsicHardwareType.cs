/*
 * A plain int enum without serialization attributes. None (0) is the default, and the hardware
 * kinds follow as 1 to 15.
 */
namespace CaldeRia.Infrastructure.Contracts.Miner
{
    public enum AsicHardwareType
    {
        None = 0,
        Avalon10 = 1,
        Goldshell = 2,
        Innosilicon = 3,
        Whatsminer = 4,
        EbangEbit = 5,
        GoldshellWeb = 6,
        Bitfury = 7,
        Jasminer = 8,
        EpicBlockchain = 9,
        Auradine = 10,
        IceRiver = 11,
        DesiweMiner = 12,
        Marathon = 13,
        BraiinsOsPlus = 14,
        Luxor = 15
    }
}
