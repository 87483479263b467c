using CaldeRia.Infrastructure.Entities;
using CaldeRia.Infrastructure.Contracts.Clocking;

namespace CaldeRia.App.Shared.CollectionManagers
{
    /// <summary>
    /// The GPU clocking profiles.
    /// </summary>
    public interface IClockingProfileCM : ICollectionManager<ClockingProfile>
    {
    }
}
