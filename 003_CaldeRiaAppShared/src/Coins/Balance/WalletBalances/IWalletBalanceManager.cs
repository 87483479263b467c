/*
 * Declares a single parameterless Run entry point for wallet balances.
 */
namespace CaldeRia.App.Shared.Coins.Balance.WalletBalances
{
    public interface IWalletBalanceManager
    {
        void Run();
    }
}
