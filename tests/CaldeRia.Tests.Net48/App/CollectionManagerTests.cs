using System;
using System.IO;
using System.Linq;
using CaldeRia.App.Shared.CollectionManagers;
using CaldeRia.App.Shared.Settings;
using CaldeRia.Infrastructure.Contracts.MinerGroup;
using CaldeRia.Infrastructure.Contracts.Settings;
using GARVARO.Infrastructure;
using Xunit;

namespace CaldeRia.Tests.App
{
    public class CollectionManagerTests
    {
        [Fact]
        public void TransactionAddEditRemoveIsCommittedIntoTheSavedConfig()
        {
            ObjectContainer.Reset();
            var config = new ConfigData();
            config.MinerGroupList.Add(new MinerGroup { ID = 1, Description = "Farm" });
            config.MinerGroupList.Add(new MinerGroup { ID = 2, Description = "Old" });
            config.CollectionNextIdentifier.MinerGroupId = 2;
            ObjectContainer.AddSingleton(config);
            string file = Path.Combine(Path.GetTempPath(), "cm-" + Guid.NewGuid().ToString("N") + ".xml");
            try
            {
                var groups = new MinerGroupCollectionManager();
                var working = groups.StartTransaction();
                working.Single(g => g.ID == 1).Description = "Farm A";
                var added = groups.CreateNewItem();
                added.Description = "Lab";
                groups.InjectItemToTransaction(added);
                groups.RemoveFromCurrentTransaction(2);

                // Nothing reaches the committed list before the commit.
                Assert.Equal(new[] { "Farm", "Old" }, groups.GetAll().Select(g => g.Description));
                groups.Commit();

                PersistentConfig<ConfigData>.Data = config;
                PersistentConfig<ConfigData>.FullFilename = file;
                Assert.True(PersistentConfig<ConfigData>.SaveConfig(false));
                var saved = PersistentConfig<ConfigData>.LoadConfig(file).Config;

                Assert.Equal(new[] { "Farm A:1", "Lab:3" }, saved.MinerGroupList.OrderBy(g => g.ID).Select(g => g.Description + ":" + g.ID));
                Assert.Equal(3, saved.CollectionNextIdentifier.MinerGroupId);
            }
            finally
            {
                ObjectContainer.Reset();
                File.Delete(file);
            }
        }

        /// <summary>
        /// Settings with the built-in SkunkV2 entry but neither X16Rv2 nor minepi: the algorithm
        /// manager is created and drops the built-in entry.
        /// </summary>
        [Fact]
        public void AlgorithmsLoadWhenOnlyTheBuiltInSkunkEntryIsLeft()
        {
            ObjectContainer.Reset();
            var config = new ConfigData();
            config.MinerSettings.AlgorithmList.Clear();
            config.MinerSettings.AlgorithmList.Add(new AlgorithmInfo { ID = 1, Algorithm = "SkunkV2", Name = "SkunkV2" });
            config.MinerSettings.AlgorithmList.Add(new AlgorithmInfo { ID = 2, Algorithm = "scrypt", Name = "Scrypt", IsUserDefined = true });
            ObjectContainer.AddSingleton(config);
            try
            {
                var algorithms = new AlgorithmCollectionManager();

                Assert.Equal(new[] { "scrypt" }, algorithms.GetAll().Select(a => a.Algorithm));
            }
            finally
            {
                ObjectContainer.Reset();
            }
        }
    }
}
