using CaldeRia.Infrastructure.Entities;
using CaldeRia.App.Shared.Rules;

namespace CaldeRia.App.Shared.CollectionManagers
{
    /// <summary>
    /// The rules the user wrote.
    /// </summary>
    public interface IUserRuleCM : ICollectionManager<UserRule>
    {
    }
}
