using CaldeRia.Infrastructure.Entities;
using CaldeRia.Infrastructure.Components.Currency;

namespace CaldeRia.App.Shared.CollectionManagers
{
    /// <summary>
    /// The coins the user defined.
    /// </summary>
    public interface IUserCoinCM : ICollectionManager<UserCoin>
    {
    }
}
