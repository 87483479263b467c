using System.Collections.Generic;
using System.IO;
using System.Linq;
using CaldeRia.App.Shared.CollectionManagers;
using CaldeRia.App.Shared.Pools;
using CaldeRia.App.Shared.Pools.PoolRepo;
using CaldeRia.App.Shared.Settings.Types;
using CaldeRia.Infrastructure.Entities.Engines;
using CaldeRia.Infrastructure.Mining.PoolRepo;
using CaldeRia.Infrastructure.Mining.SystemOverview;
using CaldeRia.Tests.Coins;
using CaldeRia.Tests.Mining;
using GARVARO.Infrastructure;
using GARVARO.Infrastructure.Utils;
using Xunit;

namespace CaldeRia.Tests.Pools
{
    [Collection(WebStandInCollection.Name)]
    public class PoolRepoTests
    {
        // One provider with two regions, logging in as wallet.worker; BTC with the region in its
        // URL, LTC on two named servers, and a coin the coin store does not know.
        private const string Repository = "{\"Providers\":[{\"DisplayName\":\"Pool One\",\"WorkerExpr\":\"[WALLET].[WORKER]\"," +
            "\"AllRegions\":[{\"Name\":\"Europe\",\"PartialUrl\":\"eu\"},{\"Name\":\"Asia\",\"PartialUrl\":\"asia\"}],\"Pools\":[" +
            "{\"Coin\":\"BTC\",\"Algorithm\":\"sha256\",\"ServerUrl\":\"stratum+tcp://[REGION].one.example:3333\",\"Password\":\"x\"}," +
            "{\"Coin\":\"LTC\",\"Algorithm\":\"scrypt\",\"ServerUrls\":[{\"Name\":\"Main\",\"Url\":\"stratum+tcp://ltc.one.example:3334\"},{\"Name\":\"Backup\",\"Url\":\"stratum+tcp://ltc2.one.example:3334\"}]}," +
            "{\"Coin\":\"NOPE\",\"Algorithm\":\"nosuchalgo\",\"ServerUrl\":\"stratum+tcp://nope.one.example:1\"}]}]}";

        // A CPU miner for SHA-256 that can be downloaded (its Windows build, the one the desktop offers).
        private const string Software = "{\"Version\":99,\"Software\":[{\"EngineType\":\"Cpuminer\",\"Name\":\"CPU Miner\",\"DeviceTypes\":[\"CPU\"]," +
            "\"AlgorithmArgumentMap\":{\"sha256\":\"-a sha256d\"},\"Windows\":{\"Executable\":\"cpuminer.exe\",\"Versions\":[{\"Version\":\"1.0\",\"DownloadUrl\":\"https://downloads.example/cpuminer.zip\"}]}}]," +
            "\"Algorithm\":[{\"Algorithm\":\"sha256\",\"Name\":\"SHA-256\"},{\"Algorithm\":\"scrypt\",\"Name\":\"Scrypt\"}]}";

        private readonly WebStandInServer server;

        public PoolRepoTests(WebStandInServer server)
        {
            this.server = server;
        }

        [Fact]
        public void RepositoryPoolsAreImported_AndAManagedMinerIsMade_UntilNoMinerSlotRemains()
        {
            server.Serve("poolrepo.example/cachedprod/PoolRepository", Repository);
            server.Serve("api.vendor.example/cachedprod/SystemDetails", "{\"Coins\":{\"Version\":3,\"List\":[" +
                "{\"ShortName\":\"BTC\",\"Name\":\"Bitcoin\",\"Algorithm\":\"sha256\"},{\"ShortName\":\"LTC\",\"Name\":\"Litecoin\",\"Algorithm\":\"scrypt\"}]}}");
            string softwareFile = Path.Combine(IOHelper.GetApplicationPathWithoutFilename(), "software.json");
            CoinProgram.Run(dir =>
            {
                File.WriteAllText(softwareFile, Software);
                SoftwareModelLoader.Instance.Reload();
                try
                {
                    Components.AppContext.Instance.StartManagers();
                    ObjectContainer.Get<ISystemOverviewManager>().UpdateNow().Wait();
                    var pools = ObjectContainer.Get<ISinglePoolCM>();
                    var setup = (PoolSetupManager)ObjectContainer.Get<IPoolSetupManager>();

                    var provider = new PoolRepoManager().Get().Providers.Single();
                    Assert.Equal(new[] { false, false, true }, provider.Pools.Select(c => c.Ignore));
                    Assert.Equal(PoolSetupManager.PrepareImportResult.NoCoinSelection, setup.PrepareImport(RepoImportType.AddPools, new List<RepoCoin>()));
                    Assert.Equal(PoolSetupManager.PrepareImportResult.ManagedOnlyOne, setup.PrepareImport(RepoImportType.AddManaged, provider.Pools.Take(2).ToList()));
                    Assert.Equal(PoolSetupManager.PrepareImportResult.ManagedNoSoftware, setup.PrepareImport(RepoImportType.AddManaged, new List<RepoCoin> { provider.Pools[1] }));
                    Assert.Equal(PoolSetupManager.PrepareImportResult.OK, setup.PrepareImport(RepoImportType.AddManaged, new List<RepoCoin> { provider.Pools[0] }));

                    provider.Pools.ForEach(c => c.UserSpecifiedWallet = "wal1");
                    pools.StartTransaction();
                    ObjectContainer.Get<IManagedMinerCM>().StartTransaction();
                    var ids = new PoolRepoManager().Import(provider, provider.Pools, RepoImportType.AddManaged, "rig7", "Asia", null);
                    int minerId = setup.AddSinglePoolToManagedMiner(ids);
                    pools.Commit();
                    ObjectContainer.Get<IManagedMinerCM>().Commit();

                    // The unknown coin is skipped; the region and the first server are taken.
                    Assert.Equal(new[] { "stratum+tcp://asia.one.example:3333 wal1.rig7 x", "stratum+tcp://ltc.one.example:3334 wal1.rig7 " },
                        ids.Select(id => pools.GetById(id)).Select(p => p.Url + " " + p.WorkerName + " " + p.PlainWorkerPassword));
                    var miner = ObjectContainer.Get<IManagedMinerCM>().GetById(minerId);
                    Assert.Equal("Cpuminer", miner.EngineType);
                    Assert.Equal(ids[0], miner.PoolId);

                    // The repository now marks the imported coins; the unregistered edition's one miner slot is taken.
                    Assert.Equal(new[] { true, true, false }, new PoolRepoManager().Get().Providers.Single().Pools.Select(c => c.AlreadyExists));
                    Assert.Equal(PoolSetupManager.PrepareImportResult.ManagedNoLicense, setup.PrepareImport(RepoImportType.AddManaged, new List<RepoCoin> { provider.Pools[0] }));
                    Assert.Equal(-1, setup.SetupProfitMinerIfNone());
                }
                finally
                {
                    File.Delete(softwareFile);
                    SoftwareModelLoader.Instance.Reload();
                }
            });
        }
    }
}
