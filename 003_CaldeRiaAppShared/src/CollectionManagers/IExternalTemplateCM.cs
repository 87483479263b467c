using CaldeRia.Infrastructure.Entities;
using CaldeRia.Infrastructure.Contracts.Miner;

namespace CaldeRia.App.Shared.CollectionManagers
{
    /// <summary>
    /// The templates for external miners.
    /// </summary>
    public interface IExternalTemplateCM : ICollectionManager<ExternalMiner>
    {
    }
}
