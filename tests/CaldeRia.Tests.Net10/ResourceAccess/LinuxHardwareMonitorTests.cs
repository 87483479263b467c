using System.IO;
using System.Linq;
using CaldeRia.Infrastructure.Contracts.GPU;
using CaldeRia.ResourceAccess.SystemMonitor.Linux;
using Xunit;

namespace CaldeRia.Tests.Net10.ResourceAccess
{
    public class LinuxHardwareMonitorTests
    {
        [Fact]
        public void UnreadableNvidiaSensorsGiveZeroAndThePowerFactorScalesTheRest()
        {
            var cards = Path.Combine(LinuxClockingTests.UseGpuTools(), "nvidia-cards.json");
            // The second card reports no fan speed and no power draw ("[N/A]").
            File.WriteAllText(cards, File.ReadAllText(cards).Replace("\"fan.speed\": 70,", "").Replace("\"power.draw\": 201.9,", ""));

            var gpus = new SystemManager().GetStatus(0, 1.1, true).GpuStatusList.Where(g => g.GpuVendor == GpuVendor.Nvidia).ToList();

            Assert.Equal(2, gpus.Count);
            Assert.Equal(134, gpus[0].Power.Value);
            Assert.Equal(55, gpus[0].FanPercent.Value);
            Assert.Equal(0, gpus[1].Power.Value);
            Assert.Equal(0, gpus[1].FanPercent.Value);
            Assert.Equal(67, gpus[1].Temperature.Value);
        }
    }
}
