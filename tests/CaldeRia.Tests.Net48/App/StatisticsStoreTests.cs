using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Entities.Data;
using CaldeRia.ResourceAccess.Data.Statistics;
using Xunit;

namespace CaldeRia.Tests.App
{
    public class StatisticsStoreTests
    {
        [Fact]
        public void SamplesOfTwoMinersComeBackAsSlotsAndUptime()
        {
            string dir = Path.Combine(Path.GetTempPath(), "stats-" + Guid.NewGuid().ToString("N"));
            var store = new StatisticsStore(dir);
            store.InitializeStore(60);

            store.Add(1, new InputStatsSample { Hashrate = 100, MaxTemp = 60, Power = 1000, IsUp = true, RunningDeviceFactor = 1 });
            store.Add(2, new InputStatsSample { Hashrate = 50, MaxTemp = 70, Power = 500, IsUp = true, RunningDeviceFactor = 0.5 });
            store.AddDone();
            store.Add(1, new InputStatsSample { Hashrate = 300, MaxTemp = 65, Power = 1000, IsUp = true, RunningDeviceFactor = 1 });
            // A miner without a usable status writes an empty sample: down.
            store.Add(2, new InputStatsSample());
            store.AddDone();

            var miners = new List<MinerBase> { new ExternalMiner { ID = 1 }, new ExternalMiner { ID = 2 } };
            var slots = store.GetMergedAsync(miners, 5, -1, 600, ExportFieldType.HashRate, 0).Result;
            var filled = slots.Single(s => s.Value.Count > 0).Value.OrderBy(e => e.MinerId).ToList();

            Assert.Equal(200, filled[0].Hashrate);
            Assert.Equal(65, filled[0].Temperature);
            Assert.Equal(1, filled[0].Uptime);
            Assert.Equal(0.25, filled[1].Uptime);

            var history = store.GetStatsHistory(new HashSet<int> { 1, 2 }, DateTime.UtcNow.AddMinutes(-5), DateTime.UtcNow.AddMinutes(1));
            Assert.Equal(0.25, history.MinerStatsEntries.Single(m => m.MinerId == 2).Uptime);

            store.CleanupByMinerId(2, 0);
            Assert.DoesNotContain(store.GetStatsHistory(new HashSet<int> { 1, 2 }, DateTime.UtcNow.AddMinutes(-5), DateTime.UtcNow.AddMinutes(1)).MinerStatsEntries, m => m.MinerId == 2);
            Assert.True(store.GetDataSize() > 0);
        }
    }
}
