using CaldeRia.Infrastructure.Entities;
using CaldeRia.Infrastructure.Contracts.Miner;

namespace CaldeRia.App.Shared.CollectionManagers
{
    /// <summary>
    /// The templates for managed miners.
    /// </summary>
    public interface IManagedTemplateCM : ICollectionManager<ManagedMiner>
    {
    }
}
