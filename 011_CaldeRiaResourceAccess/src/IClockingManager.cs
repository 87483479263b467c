/*
 * Reads a GPU clocking snapshot or applies clocking commands, either as a raw list or by expanding
 * a single or group profile onto selected GPUs. Each call carries its own configuration.
 */
using System.Collections.Generic;
using CaldeRia.Infrastructure.Contracts.Clocking;

namespace CaldeRia.ResourceAccess
{
    public interface IClockingManager
    {
        AbSystem GetClockingSettings(ClockingConfiguration clockingProperties);

        bool SetClockingSettings
        (
            List<AbCommand> commandList,
            ClockingConfiguration clockingProperties
        );

        bool SetClockingSettingsOnMiner
        (
            IClockingProfile profile,
            ClockingConfiguration clockingProperties,
            List<int> selectedGpuList,
            bool performReset,
            bool canMatchMultipleMappings
        );
    }
}
