using System;
using System.IO;
using System.Linq;
using CaldeRia.Infrastructure.Contracts.GPU;
using CaldeRia.Service.Platform.Linux;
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

            // The agent platform's status, with NVIDIA power readings raised by 10 %.
            var status = new LinuxPlatform().SystemManager.GetStatus(0, 1.1, true);
            var gpus = status.GpuStatusList.Where(g => g.GpuVendor == GpuVendor.Nvidia).ToList();

            Assert.Equal("535.183.01", status.NvidiaDriverVersion);
            Assert.Equal(new[] {1, 3}, gpus.Select(g => g.PciBusId));
            Assert.Equal(134, gpus[0].Power.Value);
            Assert.Equal(55, gpus[0].FanPercent.Value);
            Assert.Equal(0, gpus[1].Power.Value);
            Assert.Equal(0, gpus[1].FanPercent.Value);
            Assert.Equal(67, gpus[1].Temperature.Value);
            // The board maker is the low half of the PCI subsystem id (0x1462, 0x10DE).
            Assert.Equal(new[] {"MSI", "Nvidia"}, gpus.Select(g => g.SubvendorName));
        }

        [Fact]
        public void CpuIsReportedWithTheThermalZoneTemperatures()
        {
            // The /sys stand-in holds two thermal zones, at 52 and 45 degrees.
            Environment.SetEnvironmentVariable("CALDERIA_SYSFS_ROOT", LinuxClockingTests.GpuToolsFolder());
            try
            {
                var cpu = Assert.Single(new LinuxPlatform().SystemManager.GetStatus(0, 0, true).CpuStatusList);

                Assert.False(string.IsNullOrEmpty(cpu.Name));
                Assert.True(cpu.CoreCount > 0);
                Assert.Equal(new double[] {52, 45}, cpu.CoreTempList.Select(t => t.Value));
            }
            finally
            {
                Environment.SetEnvironmentVariable("CALDERIA_SYSFS_ROOT", null);
            }
        }
    }
}
