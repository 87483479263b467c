using System.IO;
using System.Linq;
using CaldeRia.ResourceAccess.SystemMonitor;
using Xunit;

namespace CaldeRia.Tests.Net48.ResourceAccess
{
    public class WindowsSystemManagerTests
    {
        [Fact]
        public void StatusReadsCpuAndMemoryFromTheHardwareMonitor()
        {
            var status = new SystemManager().GetStatus(null);

            // One CPU status of the monitor's CPU hardware, a load a core from its load sensors.
            var cpu = Assert.Single(status.CpuStatusList);
            Assert.InRange(cpu.ThreadPerCore, 1, 4);
            Assert.Equal(File.ReadAllLines("/proc/stat").Count(l => l.StartsWith("cpu")) - 1, cpu.CoreLoadList.Count);
            Assert.True(status.MemoryStatus.Available > 0 && status.MemoryStatus.Used > 0);
            Assert.Empty(status.GpuStatusList);
        }
    }
}
