/*
 * Gives extra miner conditions, numbered from None = 0 up to AsicBoost = 5.
 */
namespace CaldeRia.Infrastructure.Cloud.WebModels
{
    public enum MinerStateExtraModel
    {
        None,
        AccessDenied,
        PingUp,
        PingDown,
        Virus,
        AsicBoost
    }
}
