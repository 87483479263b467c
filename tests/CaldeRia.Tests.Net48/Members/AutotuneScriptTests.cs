using System;
using System.Collections.Generic;
using System.IO;
using CaldeRia.App.ScriptEngine.Scripting;
using CaldeRia.App.Shared.Application;
using CaldeRia.App.Shared.Intelligence.Scripting;
using CaldeRia.Components;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.Status;
using GARVARO.Infrastructure;
using Xunit;

namespace CaldeRia.Tests.Members
{
    public class AutotuneScriptTests
    {
        /// <summary>
        /// The script context the desktop start gives reads an autotune file: each profile's
        /// hashrate (GH/s) in H/s and, on hardware with power factors, 500 W a chain plus its load
        /// term; other hardware gets no power, and a file that is no JSON object no profile.
        /// </summary>
        [Fact]
        public void AScriptReadsAutotuneProfilesWithTheirPowerOnKnownHardware()
        {
            string dir = Path.Combine(Path.GetTempPath(), "autotune-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, Constants.ConfigFilename), "<?xml version=\"1.0\" encoding=\"utf-8\"?><ConfigData />");
            ObjectContainer.Reset();
            try
            {
                Components.AppContext.Start(new StorageManager(dir, dir));
                ObjectContainer.Get<IScriptManagerFactory>().Create(new List<MinerBase>());
                var miners = ScriptManager.Context.Miner;
                const string file = "{\"low\":{\"Hashrate\":50,\"Volt\":1900,\"Freq\":700,\"Chains\":[{\"Chips\":\"700:0\"},{\"Freq\":650,\"Chips\":\"650\"}]}}";

                var profile = Assert.Single(miners.LoadAutotuneProfiles(KnownHardware.AntminerS17, file));
                Assert.Equal("low", profile.Name);
                Assert.Equal(5e10, profile.Hashrate);
                Assert.Equal(1000, profile.Power);
                Assert.Equal(0, Assert.Single(miners.LoadAutotuneProfiles(KnownHardware.AntminerS9, file)).Power);
                Assert.Empty(miners.LoadAutotuneProfiles(KnownHardware.AntminerS17, "[1]"));
                // A chain with its own frequency but no chip list loads, with the 500 W of a chain.
                Assert.Equal(500, Assert.Single(miners.LoadAutotuneProfiles(KnownHardware.AntminerS17, "{\"mid\":{\"Hashrate\":50,\"Volt\":1900,\"Freq\":700,\"Chains\":[{\"Freq\":650}]}}")).Power);
            }
            finally
            {
                ObjectContainer.Reset();
                Directory.Delete(dir, true);
            }
        }
    }
}
