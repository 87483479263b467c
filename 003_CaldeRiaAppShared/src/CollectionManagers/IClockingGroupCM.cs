using CaldeRia.Infrastructure.Entities;
using CaldeRia.Infrastructure.Contracts.Clocking;

namespace CaldeRia.App.Shared.CollectionManagers
{
    /// <summary>
    /// The groups of GPU clocking profiles.
    /// </summary>
    public interface IClockingGroupCM : ICollectionManager<ClockingGroup>
    {
    }
}
