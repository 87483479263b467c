using CaldeRia.Infrastructure.Entities;
using CaldeRia.App.Shared.Settings.Mining;

namespace CaldeRia.App.Shared.CollectionManagers
{
    /// <summary>
    /// The stored exchanges, one per known exchange type.
    /// </summary>
    public interface IExchangeCM : ICollectionManager<Exchange>
    {
    }
}
