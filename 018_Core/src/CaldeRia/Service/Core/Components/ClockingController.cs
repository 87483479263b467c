using System.Collections.Generic;
using CaldeRia.Infrastructure.Contracts.Clocking;
using CaldeRia.ResourceAccess;
using GARVARO.Infrastructure;

namespace CaldeRia.Service.Core.Components
{
    /// <summary>
    /// Applies the clocking profiles of the manager's settings to this machine's GPUs through the
    /// platform's clocking manager.
    /// </summary>
    public class ClockingController
    {
        private readonly IClockingManager clockingManager;

        public ClockingController(IClockingManager clockingManager)
        {
            this.clockingManager = clockingManager;
        }

        /// <summary>
        /// The profile or group of that type and id in the settings, else null.
        /// </summary>
        public IClockingProfile GetClockingProfile(ClockingProfileType type, int id)
        {
            var settings = CoreContext.Instance.MinerSettings;
            if (type == ClockingProfileType.Single)
            {
                return settings.ClockingProfileList.Find(profile => profile.ID == id);
            }
            return settings.ClockingGroupList.Find(group => group.ID == id);
        }

        /// <summary>
        /// Applies the profile to the selected GPUs (null: all); false when it could not be
        /// applied.
        /// </summary>
        public bool SetClockingSettingsOnMiner(IClockingProfile profile, List<int> selectedGpuList, bool performReset)
        {
            if (clockingManager == null || profile == null)
            {
                Logger.LogWarning("No clocking on this platform");
                return false;
            }
            return clockingManager.SetClockingSettingsOnMiner(profile, GetConfiguration(), selectedGpuList, performReset, false);
        }

        /// <summary>
        /// The GPUs of this machine with their clocking values, for the manager; null without clocking.
        /// </summary>
        public AbSystem GetClockingSettings()
        {
            return clockingManager?.GetClockingSettings(GetConfiguration());
        }

        /// <summary>
        /// Applies the manager's commands to the GPUs they name; false when they could not be applied.
        /// </summary>
        public bool SetClockingSettings(List<AbCommand> commandList)
        {
            return clockingManager != null && clockingManager.SetClockingSettings(commandList ?? new List<AbCommand>(), GetConfiguration());
        }

        private ClockingConfiguration GetConfiguration()
        {
            var settings = CoreContext.Instance.MinerSettings;
            return new ClockingConfiguration
            {
                IgnoreFanChanges = settings.GlobalMinerSettings.EnableFanControl,
                ClockingProfileList = settings.ClockingProfileList
            };
        }
    }
}
