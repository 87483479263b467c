using CaldeRia.Infrastructure.Entities;
using CaldeRia.App.Shared.ProfitSwitching.Profile;

namespace CaldeRia.App.Shared.CollectionManagers
{
    /// <summary>
    /// The groups of profit profiles.
    /// </summary>
    public interface IProfitGroupCM : ICollectionManager<ProfitGroup>
    {
    }
}
