using CaldeRia.Infrastructure.Entities;
using CaldeRia.App.Shared.Rules;

namespace CaldeRia.App.Shared.CollectionManagers
{
    /// <summary>
    /// The groups that rules are sorted into.
    /// </summary>
    public interface IRuleGroupCM : ICollectionManager<RuleGroup>
    {
    }
}
