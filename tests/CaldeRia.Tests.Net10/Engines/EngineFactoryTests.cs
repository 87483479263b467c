using System.IO;
using CaldeRia.Infrastructure.Engines.Common.Engine;
using CaldeRia.Infrastructure.Entities.Engines;
using GARVARO.Infrastructure;
using Xunit;

namespace CaldeRia.Tests.Engines
{
    public class EngineFactoryTests
    {
        [Fact]
        public void EngineKindsAndProfitSwitchingOrderComeFromTheLoadedDefinitions()
        {
            Singleton<SoftwareModelLoader>.Instance.Init(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()));

            // The dashboard's device buckets: ASIC/FPGA/USB software, GPU software, and neither for
            // an engine the definitions do not list (software the user defined).
            Assert.True(EngineFactory.IsAsicOnly("Cgminer"));
            Assert.False(EngineFactory.IsGpuOnly("Cgminer"));
            Assert.True(EngineFactory.IsGpuOnly("Sgminer"));
            Assert.False(EngineFactory.IsAsicOnly("MyOwnMiner") || EngineFactory.IsCpuOnly("MyOwnMiner") || EngineFactory.IsGpuOnly("MyOwnMiner"));
            Assert.True(EngineFactory.IsGenericOrUserDefined("MyOwnMiner"));
            Assert.False(EngineFactory.IsGenericOrUserDefined("Sgminer"));

            // Profit switching tries the engines in the definitions' order, each once.
            var priority = EngineFactory.GetProfitSwitchingEnginePriority();
            Assert.Equal(new[] { "Cgminer", "Bfgminer", "Sgminer" }, priority);
            priority.Clear();
            Assert.Equal(3, EngineFactory.GetProfitSwitchingEnginePriority().Count);
        }
    }
}
