/*
 * Contract for GPU clocking profiles held as ClockingGroup objects. It prepares a group to be
 * saved as a new, default or existing profile, and saves it for a ManagedMiner with AbCommand
 * lists keyed by int. It also removes orphaned profiles.
 */
using CaldeRia.Infrastructure.Contracts.Clocking;
using CaldeRia.Infrastructure.Contracts.Miner;
using System.Collections.Generic;

namespace CaldeRia.App.Shared.Gpu
{
    public interface IClockingProfileManager
    {
        void CleanupOrphans(ClockingGroup clockingGroup, bool onlyCleanupProfilesWithParent);
        ClockingGroup PrepareSaveAsProfile(string newProfileName);
        ClockingGroup PrepareSaveDefaultProfile(ManagedMiner miner);
        void PrepareSaveExistingProfile(ClockingGroup clockingGroup);
        void SaveGroup(ClockingGroup clockingGroup, ManagedMiner miner, bool saveAsDefault, Dictionary<int, List<AbCommand>> commandDict);
    }
}
