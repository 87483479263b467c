using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.ResourceAccess.Data.Statistics;
using GARVARO.Infrastructure;
using GARVARO.Sqlite;
using GARVARO.Sqlite.Commands;
using Xunit;

namespace CaldeRia.Tests.Stats
{
    public class StatisticsRuleTests
    {
        private static StatsEntry Sample(int minerId, int timestamp, double hashrate, int temperature, double uptime)
        {
            return new StatsEntry { MinerId = minerId, Timestamp = timestamp, Hashrate = hashrate, Temperature = temperature, Uptime = uptime };
        }

        /// <summary>
        /// Slots start on whole multiples of the resolution; a sample on a slot's first second
        /// belongs to it, and samples before the range or at its end are left out.
        /// </summary>
        [Fact]
        public void SamplesFoldIntoWholeSlots_AveragedPerMiner_WithTheHighestTemperature()
        {
            var helper = new TimestampHelper(60);
            var from = helper.ToDateTime(7200 + 1000);
            var samples = new Dictionary<int, List<StatsEntry>>
            {
                [1] = new List<StatsEntry> { Sample(1, 7199, 999, 99, 1), Sample(1, 7200, 100, 60, 1), Sample(1, 10799, 300, 65, 0), Sample(1, 10800, 50, 50, 1), Sample(1, 18000, 999, 99, 1) },
                [2] = new List<StatsEntry> { Sample(2, 10800, 20, 70, 0.5) }
            };
            var options = new GenerateOptions { FromTimeUtc = from, ToTimeUtc = helper.ToDateTime(18000), ResolutionSeconds = 3600, TimestampHelper = helper };

            var slots = new MergeGenerator().CreateMerge(new List<MinerBase> { new ExternalMiner { ID = 1 }, new ExternalMiner { ID = 2 }, new ExternalMiner { ID = 3 } }, samples, options);

            Assert.Equal(new[] { 7200, 10800, 14400 }, slots.Keys);
            var first = Assert.Single(slots[7200]);
            Assert.Equal(200, first.Hashrate);
            Assert.Equal(65, first.Temperature);
            Assert.Equal(0.5, first.Uptime);
            Assert.Equal(new[] { 50d, 20d }, slots[10800].OrderBy(e => e.MinerId).Select(e => e.Hashrate));
            Assert.Empty(slots[14400]);
        }

        /// <summary>
        /// A batch is written whole or not at all: when one of its commands fails, none of its rows
        /// stay, the failure is reported, and the next batch is written as usual.
        /// </summary>
        [Fact]
        public void ABatchWithAFailingCommandStoresNothing_AndTheNextBatchIsStored()
        {
            string dir = Path.Combine(Path.GetTempPath(), "stats-batch-" + Guid.NewGuid().ToString("N"));
            try
            {
                var store = new StatisticsStore(dir);
                store.InitializeStore(60);
                var db = new DatabaseConnection(dir, StatisticsStore.DatabaseFilename, null);
                var values = new StringPairList();
                values.Add("@m", "1");
                values.Add("@ts", new TimestampHelper(60).GetSlot(DateTime.UtcNow).ToString(CultureInfo.InvariantCulture));
                var insert = new CommandContext { SqlCommand = "INSERT INTO Stats (MinerId, Ts, Hashrate, Up) VALUES (@m, @ts, 100, 1)" };
                insert.Items.Add(new DbCommandItem(values));
                var wrong = new CommandContext { SqlCommand = "INSERT INTO Samples (MinerId) VALUES (@m)" };
                wrong.Items.Add(new DbCommandItem(values));

                Assert.False(db.ExecuteCommands(new List<CommandContext> { insert, wrong }));
                Assert.Empty(store.GetStatsHistory(new HashSet<int> { 1 }, DateTime.UtcNow.AddMinutes(-5), DateTime.UtcNow.AddMinutes(1)).MinerStatsEntries);

                store.Add(1, new InputStatsSample { Hashrate = 100, IsUp = true });
                store.AddDone();
                Assert.Equal(1, Assert.Single(store.GetStatsHistory(new HashSet<int> { 1 }, DateTime.UtcNow.AddMinutes(-5), DateTime.UtcNow.AddMinutes(1)).MinerStatsEntries).Uptime);
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }
    }
}
