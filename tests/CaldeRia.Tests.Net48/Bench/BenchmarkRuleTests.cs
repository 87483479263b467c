using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CaldeRia.App.Shared.Application;
using CaldeRia.App.Shared.Benchmark;
using CaldeRia.App.Shared.Mining;
using CaldeRia.App.Shared.ProfitSwitching;
using CaldeRia.App.Shared.ProfitSwitching.Profile;
using CaldeRia.App.Shared.Services;
using CaldeRia.App.Shared.Settings;
using CaldeRia.Components;
using CaldeRia.Infrastructure.Components.Currency;
using CaldeRia.Infrastructure.Contracts.Messages;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.Pool;
using CaldeRia.Infrastructure.Contracts.Settings;
using CaldeRia.Infrastructure.Intelligence;
using GARVARO.Infrastructure;
using Xunit;

namespace CaldeRia.Tests.Bench
{
    public class BenchmarkRuleTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "bench-rules-" + Guid.NewGuid().ToString("N"));

        public BenchmarkRuleTests()
        {
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, Constants.ConfigFilename), "<?xml version=\"1.0\" encoding=\"utf-8\"?><ConfigData><MinerSettings><ManagedMinerList><ManagedMiner><ID>1</ID></ManagedMiner></ManagedMinerList>" +
                "<SinglePoolList>" + Pool(5, "BTC", "sha256", "None", "") + Pool(6, "LTC", "scrypt", "Zpool", "") + Pool(7, "DASH", "x11", "NiceHash", "rig") + "</SinglePoolList></MinerSettings></ConfigData>");
            ObjectContainer.Reset();
            Components.AppContext.Start(new StorageManager(dir, dir));
        }

        public void Dispose()
        {
            ObjectContainer.Reset();
            Directory.Delete(dir, true);
        }

        private static string Pool(int id, string coin, string algorithm, string service, string worker)
        {
            return "<SinglePool><ID>" + id + "</ID><Url>stratum+tcp://127.0.0.1:3333</Url><WorkerName>" + worker + "</WorkerName><IsPredefined>" + (service != "None").ToString().ToLowerInvariant() +
                "</IsPredefined><OnlineServiceType>" + service + "</OnlineServiceType><CoinRef><Class>PreDefined</Class><ShortName>" + coin + "</ShortName><Algorithm>" + algorithm + "</Algorithm></CoinRef></SinglePool>";
        }

        /// <summary>
        /// Engines by priority (SGMiner: scrypt and x11, benchmarks offline; CGMiner: sha256 and scrypt;
        /// BFGMiner: sha256 and scrypt, no benchmark) with a custom sha256 pool.
        /// </summary>
        private static ProfitProfile Profile()
        {
            var profile = new ProfitProfile { ID = 1, Description = "Rules" };
            profile.ProfitEngineList.Add(new ProfitEngineSettings { EngineType = "Bfgminer", Enabled = true, Priority = 0 });
            profile.ProfitEngineList.Add(new ProfitEngineSettings { EngineType = "Cgminer", Enabled = true, Priority = 2 });
            profile.ProfitEngineList.Add(new ProfitEngineSettings { EngineType = "Sgminer", Enabled = true, Priority = 1 });
            foreach (string algorithm in new[] { "sha256", "scrypt", "x11", "ethash" })
                profile.AlgorithmSettingsList.Add(new AlgorithmSettings(algorithm));
            return profile;
        }

        private static BenchmarkEntry Entry(List<BenchmarkEntry> list, string algorithm, string engine)
        {
            return list.Single(e => e.GetAlgorithm() == algorithm && e.EngineType == engine);
        }

        [Fact]
        public void OnlyAlgorithmsWithAPoolOrAnOfflineEngineAndABenchmarkingEngineCanBeBenchmarked()
        {
            var profile = Profile();
            var pool = new SinglePool { ID = 5, Coin = new Coin { Algorithm = "sha256" } };
            var manager = new BenchmarkManager(new ManagedMiner { ID = 1 });

            var offline = manager.GetBenchmarkList(profile, true, false, BenchmarkPoolMode.SingleCustom, pool);
            Assert.True(Entry(offline, "sha256", "Cgminer").CanShow);
            Assert.True(Entry(offline, "sha256", "Bfgminer").IsNotBenchmarkable);
            Assert.True(Entry(offline, "scrypt", "Sgminer").CanShow);
            Assert.True(Entry(offline, "scrypt", "Cgminer").IsMissingPool);
            Assert.False(Entry(offline, "scrypt", "Cgminer").CanShow);
            // No engine of the profile mines it.
            Assert.False(Entry(offline, "ethash", null).CanShow);

            // Without offline benchmarks, a missing pool stops every engine; a disabled algorithm is
            // listed as such.
            profile.AlgorithmSettingsList.Find(a => a.Algorithm == "x11").Enabled = false;
            var online = manager.GetBenchmarkList(profile, false, false, BenchmarkPoolMode.SingleCustom, pool);
            Assert.True(Entry(online, "scrypt", "Sgminer").IsMissingPool);
            Assert.True(Entry(online, "x11", "Sgminer").AlgorithmDisabled);
            Assert.False(Entry(online, "x11", "Sgminer").CanShow);
            manager.Dispose();
        }

        /// <summary>
        /// The default mode takes the pools the profile switches to: those of its enabled services
        /// (a user's own pool is none of them), or its custom pool in their place; the AllProfit
        /// mode takes every pool but a predefined one of a service not enabled that has no worker.
        /// </summary>
        [Fact]
        public void TheBenchmarkPoolsAreThoseTheProfileSwitchesToOrAllButPredefinedOnesOfServicesNotEnabled()
        {
            var profile = Profile();
            var manager = new BenchmarkManager(new ManagedMiner { ID = 1 });
            Func<BenchmarkPoolMode, string> pooled = mode => string.Join(" ", manager.GetBenchmarkList(profile, false, false, mode, null)
                .Where(e => !e.IsMissingPool).Select(e => e.GetAlgorithm()).Distinct().OrderBy(a => a));

            profile.SwitchingProfile.EnabledPools = OnlineServiceType.Zpool;
            Assert.Equal("scrypt", pooled(BenchmarkPoolMode.AllEnabledProfit));
            profile.SwitchingProfile.UseCustom = true;
            profile.SwitchingProfile.CustomPoolId = 5;
            Assert.Equal("sha256", pooled(BenchmarkPoolMode.AllEnabledProfit));
            profile.SwitchingProfile.EnabledPools = OnlineServiceType.None;
            Assert.Equal("sha256 x11", pooled(BenchmarkPoolMode.AllProfit));
            manager.Dispose();
        }

        [Fact]
        public void PreferredEnginesFollowPriorityWithUnsetLastAndTheAlgorithmsOwnChoice()
        {
            var profile = Profile();
            var manager = ObjectContainer.Get<IProfitProfileManager>();

            Assert.Equal(new[] { "Sgminer", "Cgminer", "Bfgminer" }, manager.GetSortedEnabledEngineList(profile));
            Assert.Equal(new[] { "Sgminer", "Cgminer", "Bfgminer" }, manager.GetPreferredEngineSettingList(profile, "scrypt").Select(e => e.EngineType));
            profile.AlgorithmSettingsList.Find(a => a.Algorithm == "scrypt").EngineType = "Bfgminer";
            Assert.Equal("Bfgminer", manager.GetPreferredEngineSettings(profile, "scrypt").EngineType);
            Assert.Null(manager.GetPreferredEngineSettings(profile, "ethash"));
            Assert.Equal(AlgorithmSupportType.None, manager.IsAlgorithmSupported(profile, "ethash"));
        }

        [Fact]
        public void AHostsBenchmarkMessageReachesTheManagerOfItsMinerRounded()
        {
            var events = ObjectContainer.Get<IServiceAdapterEvents>();
            var miner = (ManagedMiner)ObjectContainer.Get<IMinerCollection>().GetById(1);
            var manager = new BenchmarkManager(miner);
            var updates = new List<HashRateUpdate>();
            manager.HashRateUpdated += (s, e) => updates.Add(e);

            events.GeneralMessage(new BenchmarkMessage { MinerId = 2, Hashrate = 5e11, IsPartialUpdate = true });
            events.GeneralMessage(new BenchmarkMessage { MinerId = 1, Hashrate = 12345600, PowerUsage = 80, IsPartialUpdate = true });

            Assert.True(miner.IsDiagnostics);
            var update = Assert.Single(updates);
            Assert.Equal(12.35, update.HashRate.Hashrate);
            Assert.Equal(MetricPrefix.Mega, update.HashRate.Metric);
            Assert.Equal(80, update.HashRate.PowerUsage);
            manager.Dispose();
            Assert.False(miner.IsDiagnostics);
        }
    }
}
