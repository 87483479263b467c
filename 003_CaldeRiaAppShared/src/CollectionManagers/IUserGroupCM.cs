using CaldeRia.Infrastructure.Entities;
using CaldeRia.App.Shared.Account;

namespace CaldeRia.App.Shared.CollectionManagers
{
    /// <summary>
    /// The user groups.
    /// </summary>
    public interface IUserGroupCM : ICollectionManager<UserGroup>
    {
    }
}
