using CaldeRia.Components.CollectionManagers;
using CaldeRia.Infrastructure.Contracts.Clocking;
using CaldeRia.Entities.Settings;
using GARVARO.Infrastructure;

/// <summary>
/// Manages the saved clocking profiles held in the persisted miner settings list.
/// </summary>
internal sealed class ClockingProfileManager : CollectionManager<ClockingProfile> {
    public ClockingProfileManager() : base(PersistentConfig<ConfigData>.Data.MinerSettings.ClockingProfileList, 1) {}
}
