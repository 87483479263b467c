using System;
using System.IO;
using System.Linq;
using CaldeRia.Infrastructure.Contracts.GPU;
using CaldeRia.ResourceAccess.SystemMonitor.Linux;
using Xunit;

namespace CaldeRia.Tests.Net10.ResourceAccess
{
    public class LinuxSystemManagerTests
    {
        // Puts the nvidia-smi stand-in first on the search path of the tools the monitor runs.
        private static void UseGpuTools()
        {
            var dir = new DirectoryInfo(AppContext.BaseDirectory);
            while (!Directory.Exists(Path.Combine(dir.FullName, "stubs", "gpu-tools")))
                dir = dir.Parent;
            var tools = Path.Combine(dir.FullName, "stubs", "gpu-tools");
            var path = Environment.GetEnvironmentVariable("PATH");
            if (!path.StartsWith(tools))
                Environment.SetEnvironmentVariable("PATH", tools + ":" + path);
        }

        [Fact]
        public void StatusReadsNvidiaCardsMemoryAndDriver()
        {
            UseGpuTools();

            var status = new SystemManager().GetStatus(0, 0, true);

            Assert.True(status.IsLinux);
            Assert.Equal("535.183.01", status.NvidiaDriverVersion);
            Assert.True(status.MemoryStatus.Available > 0);
            var gpus = status.GpuStatusList.Where(g => g.GpuVendor == GpuVendor.Nvidia).ToList();
            Assert.Equal(new[] {1, 3}, gpus.Select(g => g.PciBusId));
            Assert.Equal(new[] {0, 1}, gpus.Select(g => g.VendorDeviceId));
            Assert.Equal(61, gpus[0].Temperature.Value);
            Assert.Equal(98, gpus[0].Load.Value);
            Assert.Equal(5505, gpus[1].MemoryClock.Value);
            Assert.Equal(11264, gpus[1].TotalMemory);
        }
    }
}
