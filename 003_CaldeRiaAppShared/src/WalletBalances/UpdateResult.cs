/*
 * Result of a wallet balance update: none, success or failed.
 */
namespace CaldeRia.App.Shared.WalletBalances
{
    public enum UpdateResult 
    {
        None = 0,
        Success = 1, 
        Failed = 2,
    }
}
