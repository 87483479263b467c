using CaldeRia.Infrastructure.Entities;
using CaldeRia.App.Shared.Rules;

namespace CaldeRia.App.Shared.CollectionManagers
{
    /// <summary>
    /// The rules that come with the program.
    /// </summary>
    public interface IPredefinedRuleCM : ICollectionManager<UserRule>
    {
    }
}
