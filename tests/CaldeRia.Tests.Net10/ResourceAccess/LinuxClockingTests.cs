using System;
using System.Collections.Generic;
using System.IO;
using CaldeRia.Infrastructure.Contracts.Clocking;
using CaldeRia.ResourceAccess;
using CaldeRia.ResourceAccess.SystemMonitor.Linux;
using CaldeRia.ResourceAccess.SystemMonitor.Linux.nvidia;
using CaldeRia.Service.Platform.Linux;
using GARVARO.Infrastructure.Utils;
using Xunit;

namespace CaldeRia.Tests.Net10.ResourceAccess
{
    public class LinuxClockingTests
    {
        // The nvidia-smi stand-in first on the search path, answering from a copy of its card file
        // and writing each call's arguments to a log; returns the folder holding both.
        internal static string UseGpuTools()
        {
            var tools = GpuToolsFolder();
            var path = Environment.GetEnvironmentVariable("PATH");
            if (!path.StartsWith(tools))
                Environment.SetEnvironmentVariable("PATH", tools + ":" + path);
            var work = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "gpu-tools-" + Guid.NewGuid().ToString("N"))).FullName;
            File.Copy(Path.Combine(tools, "nvidia-cards.json"), Path.Combine(work, "nvidia-cards.json"));
            Environment.SetEnvironmentVariable("NVIDIA_CARDS", Path.Combine(work, "nvidia-cards.json"));
            Environment.SetEnvironmentVariable("NVIDIA_SMI_LOG", Path.Combine(work, "calls.log"));
            return work;
        }

        internal static string GpuToolsFolder()
        {
            var dir = new DirectoryInfo(AppContext.BaseDirectory);
            while (!Directory.Exists(Path.Combine(dir.FullName, "stubs", "gpu-tools")))
                dir = dir.Parent;
            return Path.Combine(dir.FullName, "stubs", "gpu-tools");
        }

        [Fact]
        public void PowerLimitReachesNvidiaSmiOnlyForListedCardsWithAPercentage()
        {
            var log = Path.Combine(UseGpuTools(), "calls.log");
            // A new manager, as the platform's singleton may have listed the cards before the stand-in was on the path.
            Assert.IsType<LinuxClockingManager>(new LinuxPlatform().SystemManager.GetClockingManager(ClockingManagerType.CaldeRia));
            var manager = new LinuxClockingManager();

            var commands = new List<AbCommand>
            {
                new AbCommand {GpuId = 0, Type = AbSettingsType.PowerLimitPercentage, Value = 110},
                new AbCommand {GpuId = 1, Type = AbSettingsType.PowerLimitPercentage, Value = 0},
                new AbCommand {GpuId = 4, Type = AbSettingsType.PowerLimitPercentage, Value = 90}
            };
            Assert.True(manager.SetClockingSettings(commands, new ClockingConfiguration()));

            // The cards were listed with their watt limits; only the first card gets a power-limit
            // call (card 1 asks for 0 %, card 4 does not exist). That call's argument form is a
            // hidden string of 016, so only the call itself is seen here.
            Assert.Single(File.ReadAllLines(log), c => !c.StartsWith("--query-gpu="));
        }

        [Fact]
        public void ClockSettingsTheCardReportsNotSupportedAreTakenAndMalformedOnesAreAskedAgain()
        {
            Assert.True(new NvClocking(new ToolAnswer("ERROR: Not Supported")).GetSettings(0, new NvClockingSettings()));
            Assert.False(new NvClocking(new ToolAnswer("ERROR: The control display is undefined")).GetSettings(0, new NvClockingSettings()));
        }

        private class ToolAnswer(string output) : IProcessHelper
        {
            public string GetProcessOutput(string fileName, string arguments, IDictionary<string, string> environment, bool logErrors) => output;
        }
    }
}
