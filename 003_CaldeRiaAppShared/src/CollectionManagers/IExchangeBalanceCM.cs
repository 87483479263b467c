using CaldeRia.Infrastructure.Entities;
using CaldeRia.Infrastructure.Mining.ExchangeBalances;

namespace CaldeRia.App.Shared.CollectionManagers
{
    /// <summary>
    /// The user's exchange accounts whose balances are read.
    /// </summary>
    public interface IExchangeBalanceCM : ICollectionManager<ExchangeBalance>
    {
    }
}
