using CaldeRia.Infrastructure.Entities;
using CaldeRia.App.Shared.WalletBalances;

namespace CaldeRia.App.Shared.CollectionManagers
{
    /// <summary>
    /// The wallets whose balances are followed.
    /// </summary>
    public interface IWalletCM : ICollectionManager<Wallet>
    {
    }
}
