using System.Collections.Generic;
using System.Linq;
using CaldeRia.Infrastructure.Contracts.Clocking;
using CaldeRia.ResourceAccess;
using Xunit;

namespace CaldeRia.Tests.Net10.ResourceAccess
{
    public class ClockingManagerBaseTests
    {
        // Two cards as a platform manager reports them; the commands it is asked to apply are kept.
        private sealed class RecordingClockingManager : ClockingManagerBase<RecordingClockingManager>
        {
            public readonly List<AbCommand> Applied = new List<AbCommand>();

            protected override AbSystem GetClockingSettings()
            {
                var system = new AbSystem();
                system.GpuList.Add(Gpu(0, 1, "NVIDIA GeForce RTX 3070", AbSettingsType.CoreClockBoost, AbSettingsType.FanSpeed));
                system.GpuList.Add(Gpu(1, 3, "NVIDIA GeForce GTX 1080 Ti", AbSettingsType.CoreClockBoost, AbSettingsType.MemoryClockBoost, AbSettingsType.FanSpeed));
                return system;
            }

            protected override bool SetClockingSettings(List<AbCommand> commandList)
            {
                Applied.AddRange(commandList);
                return true;
            }

            private static AbGpu Gpu(int id, int bus, string name, params AbSettingsType[] types)
            {
                var gpu = new AbGpu {ID = id, PciBusId = bus, Name = name};
                gpu.ParameterList.AddRange(types.Select(t => new AbParameter(t, 0, 0, -500, 500)));
                return gpu;
            }
        }

        [Fact]
        public void GroupProfileAppliesTheMappedProfileToMatchingCards()
        {
            var profile = new ClockingProfile
            {
                ID = 7,
                CommandList = new List<AbCommand>
                {
                    new AbCommand {Type = AbSettingsType.MemoryClockBoost, Value = 400},
                    new AbCommand {Type = AbSettingsType.FanSpeed, Value = 70}
                }
            };
            var config = new ClockingConfiguration {IgnoreFanChanges = true};
            config.ClockingProfileList.Add(profile);
            var group = new ClockingGroup
            {
                MappingList = new List<ClockingMapping>
                {
                    new ClockingMapping {MappingType = ClockingMappingType.BusID, Expression = "2, 3", ClockingProfileId = 7},
                    new ClockingMapping {MappingType = ClockingMappingType.AnyTokenFound, Expression = "3070", ClockingProfileId = 9}
                }
            };
            var manager = new RecordingClockingManager();

            Assert.True(manager.SetClockingSettingsOnMiner(group, config, null, false, false));

            // Only the card on bus 3 has a profile found; the fan command is dropped, and the memory
            // command reaches only the card that reports that setting.
            var command = Assert.Single(manager.Applied);
            Assert.Equal(1, command.GpuId);
            Assert.Equal(AbSettingsType.MemoryClockBoost, command.Type);
            Assert.Equal(400, command.Value);
        }

        [Fact]
        public void GroupProfileAppliesOnlyToTheSelectedCards()
        {
            var config = new ClockingConfiguration();
            config.ClockingProfileList.Add(new ClockingProfile
            {
                ID = 7,
                CommandList = new List<AbCommand> {new AbCommand {Type = AbSettingsType.CoreClockBoost, Value = 100}}
            });
            var group = new ClockingGroup
            {
                MappingList = new List<ClockingMapping>
                {
                    new ClockingMapping {MappingType = ClockingMappingType.AnyTokenFound, Expression = "NVIDIA", ClockingProfileId = 7}
                }
            };
            var manager = new RecordingClockingManager();

            Assert.True(manager.SetClockingSettingsOnMiner(group, config, new List<int> {1}, false, false));

            Assert.Equal(1, Assert.Single(manager.Applied).GpuId);
        }
    }
}
