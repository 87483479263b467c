using CaldeRia.Infrastructure.Entities;
using CaldeRia.App.Shared.Settings.Ui;

namespace CaldeRia.App.Shared.CollectionManagers
{
    /// <summary>
    /// The display profiles of the miner list.
    /// </summary>
    public interface IDisplayProfileCM : ICollectionManager<DisplayProfile>
    {
    }
}
