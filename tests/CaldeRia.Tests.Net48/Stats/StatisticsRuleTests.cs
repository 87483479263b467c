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

        private static string Rows(StatisticsStore store, int minerId)
        {
            var options = new GenerateOptions { FromTimeUtc = DateTime.UtcNow.AddHours(-3), ToTimeUtc = DateTime.UtcNow.AddHours(1) };
            var rows = store.GetIntervalAsync(new HashSet<int> { minerId }, options, 0).Result[minerId];
            return string.Join(" ", rows.Select(e => (e.Timestamp % 3600) + ":" + e.Hashrate + "/" + e.Temperature + "/" + e.Uptime));
        }

        /// <summary>
        /// The samples a miner left in a slot that is over fold into one row (averages, the highest
        /// temperature, the share up); those of a slot not over and of other miners stay as they
        /// are; a new interval folds the miners' rows again into its slots.
        /// </summary>
        [Fact]
        public void FinishedSlotsOfTheMinersFoldIntoOneRow_AndANewIntervalFoldsThemIntoItsSlots()
        {
            string dir = Path.Combine(Path.GetTempPath(), "stats-merge-" + Guid.NewGuid().ToString("N"));
            try
            {
                var store = new StatisticsStore(dir);
                store.InitializeStore(60);
                var helper = new TimestampHelper(60);
                int hour = helper.ToTimestamp(DateTime.UtcNow.AddHours(-2)) / 3600 * 3600, notOver = helper.GetSlot(DateTime.UtcNow) + 120;
                var insert = new CommandContext { SqlCommand = "INSERT INTO Stats (MinerId, Ts, Hashrate, Temp, ExtraTemp, Profit, Revenue, Power, Up) VALUES (@m, @ts, @h, @t, 0, 0, 0, 0, @up)" };
                foreach (var row in new[] { "1 0 100 60 1", "1 0 300 70 0", "1 60 50 50 1", "2 0 10 40 1", "2 0 30 40 1", "1 notOver 5 40 1", "1 notOver 7 40 1" })
                {
                    string[] v = row.Split(' ');
                    var values = new StringPairList();
                    values.Add("@m", v[0]);
                    values.Add("@ts", (v[1] == "notOver" ? notOver : hour + int.Parse(v[1])).ToString(CultureInfo.InvariantCulture));
                    values.Add("@h", v[2]);
                    values.Add("@t", v[3]);
                    values.Add("@up", v[4]);
                    insert.Items.Add(new DbCommandItem(values));
                }
                Assert.True(new DatabaseConnection(dir, StatisticsStore.DatabaseFilename, null).ExecuteCommands(new List<CommandContext> { insert }));
                string later = (notOver % 3600) + ":5/40/1 " + (notOver % 3600) + ":7/40/1";

                store.ContinueMerge(new List<int> { 1 });
                Assert.Equal("0:200/70/0.5 60:50/50/1 " + later, Rows(store, 1));
                Assert.Equal("0:10/40/1 0:30/40/1", Rows(store, 2));

                store.ReInitializeStoreAsync(new TimestampHelper(3600), new List<int> { 1, 2 }).Wait();
                Assert.Equal("0:125/70/0.75 " + later, Rows(store, 1));
                Assert.Equal("0:20/40/1", Rows(store, 2));
            }
            finally
            {
                Directory.Delete(dir, true);
            }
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
