using CaldeRia.Infrastructure.Entities;
using CaldeRia.App.Shared.CurtailRules;

namespace CaldeRia.App.Shared.CollectionManagers
{
    /// <summary>
    /// The demand-response accounts.
    /// </summary>
    public interface ICurtailRuleCM : ICollectionManager<CurtailRule>
    {
    }
}
