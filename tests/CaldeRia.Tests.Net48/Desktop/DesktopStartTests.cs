using System;
using System.IO;
using CaldeRia.App.Shared.Application;
using CaldeRia.App.Shared.CollectionManagers;
using CaldeRia.App.Shared.Settings;
using CaldeRia.Components;
using GARVARO.Infrastructure;
using Xunit;

namespace CaldeRia.Tests.Desktop
{
    public class DesktopStartTests
    {
        [Fact]
        public void StartRegistersServicesAndExitWritesTheConfigBack()
        {
            string dir = Path.Combine(Path.GetTempPath(), "desktop-start-" + Guid.NewGuid().ToString("N"));
            ObjectContainer.Reset();
            try
            {
                var context = Components.AppContext.Start(new StorageManager(dir, dir));
                context.StartManagers();

                Assert.Same(context, ObjectContainer.Get<IApplContext>());
                Assert.Same(PersistentConfig<ConfigData>.Data, ObjectContainer.Get<ConfigData>());
                Assert.NotNull(ObjectContainer.Get<IShutdownToken>());
                // The default entries: the local host and one miner group.
                Assert.Single(ObjectContainer.Get<IHostCM>().GetAll());
                Assert.Single(PersistentConfig<ConfigData>.Data.MinerGroupList);

                var miners = ObjectContainer.Get<IExternalMinerCM>();
                var miner = miners.CreateNewItem();
                miner.Description = "Rig 1";
                miners.CommitItem(miner);
                context.Exit();

                var saved = PersistentConfig<ConfigData>.LoadConfig(Path.Combine(dir, Constants.ConfigFilename)).Config;
                Assert.True(ObjectContainer.Get<IShutdownToken>().IsShuttingDown);
                Assert.Equal("Rig 1", Assert.Single(saved.MinerSettings.ExternalMinerList).Description);
                Assert.Single(saved.MinerSettings.HostList);
            }
            finally
            {
                ObjectContainer.Reset();
                Directory.Delete(dir, true);
            }
        }
    }
}
