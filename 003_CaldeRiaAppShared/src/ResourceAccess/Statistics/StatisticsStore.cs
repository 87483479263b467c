using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Entities.Data;
using GARVARO.Infrastructure;
using GARVARO.Sqlite;
using GARVARO.Sqlite.Commands;

namespace CaldeRia.ResourceAccess.Data.Statistics
{
    /// <summary>
    /// Mining samples in an SQLite file (one row per miner and sample), written in batches after
    /// each collection round and read back per time range.
    /// </summary>
    public class StatisticsStore : IStatisticsStore
    {
        public const string DatabaseFilename = "statistics.db";

        private readonly string folder;
        private readonly object sync = new object();
        private readonly List<DbCommandItem> pending = new List<DbCommandItem>();
        private DatabaseConnection connection;
        private TimestampHelper timestampHelper = new TimestampHelper(60);
        private DateTime lastCleanUtc = DateTime.MinValue;

        public StatisticsStore(string folder)
        {
            this.folder = folder;
        }

        private static string Text(double value)
        {
            return value.ToString("R", CultureInfo.InvariantCulture);
        }

        public void InitializeStore(int resolutionSeconds)
        {
            lock (sync)
            {
                timestampHelper = new TimestampHelper(resolutionSeconds);
                if (connection != null)
                {
                    return;
                }
                Directory.CreateDirectory(folder);
                connection = new DatabaseConnection(folder, DatabaseFilename, null);
                connection.ExecuteCommand("CREATE TABLE IF NOT EXISTS Stats (MinerId INTEGER, Ts INTEGER, Hashrate REAL, Temp INTEGER, ExtraTemp INTEGER, Profit REAL, Revenue REAL, Power INTEGER, Up REAL, Software TEXT, Pool TEXT, Coin TEXT)");
                connection.ExecuteCommand("CREATE INDEX IF NOT EXISTS StatsMinerTs ON Stats (MinerId, Ts)");
                connection.ExecuteCommand("CREATE TEMP TABLE IF NOT EXISTS StatsMerge AS SELECT * FROM Stats WHERE 0");
            }
        }

        /// <summary>
        /// New samples go into slots of the new interval, and the stored ones of the miners are
        /// folded into them.
        /// </summary>
        public Task ReInitializeStoreAsync(TimestampHelper helper, List<int> minerIds)
        {
            lock (sync)
            {
                timestampHelper = helper;
            }
            return Task.Run(() => Merge(minerIds, helper));
        }

        /// <summary>
        /// Folds the samples the miners left in slots that are over (several a slot while the
        /// program ran) into one row a slot.
        /// </summary>
        public void ContinueMerge(List<int> minerIds)
        {
            Merge(minerIds, timestampHelper);
        }

        /// <summary>
        /// One row for each miner and finished slot of the helper's interval: the samples' average
        /// hashrate, profit, revenue, power and share up, their highest temperatures, and the
        /// greatest software, pool and coin name.
        /// </summary>
        private void Merge(List<int> minerIds, TimestampHelper helper)
        {
            var fold = new CommandContext { SqlCommand = "INSERT INTO StatsMerge SELECT MinerId, Ts - Ts % @interval, AVG(Hashrate), MAX(Temp), MAX(ExtraTemp), AVG(Profit), AVG(Revenue), CAST(ROUND(AVG(Power)) AS INTEGER), AVG(Up), MAX(Software), MAX(Pool), MAX(Coin) FROM Stats WHERE MinerId = @minerId AND Ts < @before GROUP BY Ts - Ts % @interval" };
            var remove = new CommandContext { SqlCommand = "DELETE FROM Stats WHERE MinerId = @minerId AND Ts < @before" };
            string before = helper.GetSlot(DateTime.UtcNow).ToString(CultureInfo.InvariantCulture);
            foreach (int minerId in minerIds ?? new List<int>())
            {
                var values = new StringPairList();
                values.Add("@minerId", minerId.ToString(CultureInfo.InvariantCulture));
                values.Add("@before", before);
                remove.Items.Add(new DbCommandItem(values));
                values = new StringPairList();
                values.Add("@interval", helper.TimestampInterval.ToString(CultureInfo.InvariantCulture));
                values.Add("@minerId", minerId.ToString(CultureInfo.InvariantCulture));
                values.Add("@before", before);
                fold.Items.Add(new DbCommandItem(values));
            }
            lock (sync)
            {
                if (connection != null && fold.Items.Count > 0)
                {
                    connection.ExecuteCommands(new List<CommandContext> { new CommandContext { SqlCommand = "DELETE FROM StatsMerge" }, fold, remove, new CommandContext { SqlCommand = "INSERT INTO Stats SELECT * FROM StatsMerge" } });
                }
            }
        }

        public TimestampHelper GetTimestampHelper()
        {
            return timestampHelper;
        }

        /// <summary>
        /// A miner that is down counts as up for none of the slot; a running miner with some
        /// devices stopped counts by the share of devices hashing.
        /// </summary>
        public void Add(int minerId, InputStatsSample sample)
        {
            var values = new StringPairList();
            values.Add("@minerId", minerId.ToString(CultureInfo.InvariantCulture));
            values.Add("@ts", timestampHelper.GetSlot(DateTime.UtcNow).ToString(CultureInfo.InvariantCulture));
            values.Add("@hashrate", Text(sample.Hashrate));
            values.Add("@temp", sample.MaxTemp.ToString(CultureInfo.InvariantCulture));
            values.Add("@extraTemp", sample.ExtraTemp.ToString(CultureInfo.InvariantCulture));
            values.Add("@profit", Text(sample.Profit));
            values.Add("@revenue", Text(sample.Revenue));
            values.Add("@power", sample.Power.ToString(CultureInfo.InvariantCulture));
            values.Add("@up", Text(sample.IsUp ? sample.RunningDeviceFactor : 0));
            values.Add("@software", sample.Software ?? string.Empty);
            values.Add("@pool", sample.Pool ?? string.Empty);
            values.Add("@coin", sample.Coin ?? string.Empty);
            lock (sync)
            {
                pending.Add(new DbCommandItem(values));
            }
        }

        public void AddDone()
        {
            List<DbCommandItem> items;
            lock (sync)
            {
                if (connection == null || pending.Count == 0)
                {
                    return;
                }
                items = new List<DbCommandItem>(pending);
                pending.Clear();
            }

            var command = new CommandContext
            {
                SqlCommand = "INSERT INTO Stats (MinerId, Ts, Hashrate, Temp, ExtraTemp, Profit, Revenue, Power, Up, Software, Pool, Coin) VALUES (@minerId, @ts, @hashrate, @temp, @extraTemp, @profit, @revenue, @power, @up, @software, @pool, @coin)",
                Items = items
            };
            lock (sync)
            {
                connection.ExecuteCommands(new List<CommandContext> { command });
            }
        }

        /// <summary>
        /// Removes samples older than saveDays, at most once an hour; 0 keeps everything.
        /// </summary>
        public void SetAutoClean(int saveDays)
        {
            if (saveDays <= 0 || DateTime.UtcNow - lastCleanUtc < TimeSpan.FromHours(1))
            {
                return;
            }
            lastCleanUtc = DateTime.UtcNow;
            Delete("DELETE FROM Stats WHERE Ts < @before", null, DateTime.UtcNow.AddDays(-saveDays));
        }

        public void PrepareShutdown()
        {
            AddDone();
        }

        /// <summary>
        /// keepDays 0 removes all of the miner's samples.
        /// </summary>
        public void CleanupByMinerId(int minerId, int keepDays)
        {
            Delete("DELETE FROM Stats WHERE MinerId = @minerId AND Ts < @before", minerId, keepDays > 0 ? DateTime.UtcNow.AddDays(-keepDays) : DateTime.UtcNow.AddDays(1));
        }

        private void Delete(string sql, int? minerId, DateTime beforeUtc)
        {
            var values = new StringPairList();
            if (minerId.HasValue)
            {
                values.Add("@minerId", minerId.Value.ToString(CultureInfo.InvariantCulture));
            }
            values.Add("@before", timestampHelper.ToTimestamp(beforeUtc).ToString(CultureInfo.InvariantCulture));
            var command = new CommandContext { SqlCommand = sql };
            command.Items.Add(new DbCommandItem(values));
            lock (sync)
            {
                connection?.ExecuteCommands(new List<CommandContext> { command });
            }
        }

        public long GetDataSize()
        {
            var file = new FileInfo(Path.Combine(folder, DatabaseFilename));
            return file.Exists ? file.Length : 0;
        }

        /// <summary>
        /// The raw samples of the miners between the two times, per miner, in time order.
        /// </summary>
        private Dictionary<int, List<StatsEntry>> Read(HashSet<int> minerIds, DateTime fromUtc, DateTime toUtc)
        {
            var result = new Dictionary<int, List<StatsEntry>>();
            if (connection == null || minerIds == null || minerIds.Count == 0)
            {
                return result;
            }

            var values = new StringPairList();
            values.Add("@from", timestampHelper.ToTimestamp(fromUtc).ToString(CultureInfo.InvariantCulture));
            values.Add("@to", timestampHelper.ToTimestamp(toUtc).ToString(CultureInfo.InvariantCulture));
            var names = new List<string>();
            int i = 0;
            foreach (var id in minerIds)
            {
                names.Add("@m" + i);
                values.Add("@m" + i++, id.ToString(CultureInfo.InvariantCulture));
            }

            var command = new CommandContext
            {
                SqlCommand = "SELECT MinerId, Ts, Hashrate, Temp, ExtraTemp, Profit, Revenue, Power, Up FROM Stats WHERE Ts >= @from AND Ts < @to AND MinerId IN (" + string.Join(", ", names) + ") ORDER BY Ts"
            };
            command.Items.Add(new DbCommandItem(values));

            lock (sync)
            {
                using (DbDataReader reader = connection.ExecuteQuery(command))
                {
                    while (reader.Read())
                    {
                        var entry = new StatsEntry
                        {
                            MinerId = Convert.ToInt32(reader.GetValue(0), CultureInfo.InvariantCulture),
                            Timestamp = Convert.ToInt32(reader.GetValue(1), CultureInfo.InvariantCulture),
                            Hashrate = Convert.ToDouble(reader.GetValue(2), CultureInfo.InvariantCulture),
                            Temperature = Convert.ToInt32(reader.GetValue(3), CultureInfo.InvariantCulture),
                            ExtraTemp = Convert.ToInt32(reader.GetValue(4), CultureInfo.InvariantCulture),
                            Profit = Convert.ToDouble(reader.GetValue(5), CultureInfo.InvariantCulture),
                            Revenue = Convert.ToDouble(reader.GetValue(6), CultureInfo.InvariantCulture),
                            Power = Convert.ToInt32(reader.GetValue(7), CultureInfo.InvariantCulture),
                            Uptime = Convert.ToDouble(reader.GetValue(8), CultureInfo.InvariantCulture)
                        };
                        if (!result.TryGetValue(entry.MinerId, out var list))
                        {
                            result[entry.MinerId] = list = new List<StatsEntry>();
                        }
                        list.Add(entry);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// The samples of the range, per miner; the mode (single miner or several) needs no other
        /// reading here.
        /// </summary>
        public Task<Dictionary<int, List<StatsEntry>>> GetIntervalAsync(HashSet<int> minerIds, GenerateOptions options, int mode)
        {
            return Task.Run(() => Read(minerIds, options.FromTimeUtc, options.ToTimeUtc));
        }

        /// <summary>
        /// Slots of bucketSeconds from periodStartMinutes back to periodEndMinutes back (both moved
        /// back by offset minutes).
        /// </summary>
        public async Task<SortedDictionary<int, List<StatsEntry>>> GetMergedAsync(List<MinerBase> miners, int periodStartMinutes, int periodEndMinutes, int bucketSeconds, ExportFieldType field, int offset)
        {
            var options = new GenerateOptions
            {
                FromTimeUtc = DateTime.UtcNow.AddMinutes(-periodStartMinutes - offset),
                ToTimeUtc = DateTime.UtcNow.AddMinutes(-periodEndMinutes - offset),
                ResolutionSeconds = bucketSeconds,
                TimestampHelper = timestampHelper,
                ExportFields = field
            };
            var samples = await GetIntervalAsync(new HashSet<int>(miners.Select(d => d.ID)), options, 3).ConfigureAwait(false);
            return new MergeGenerator().CreateMerge(miners, samples, options);
        }

        public StatsHistoryEntry GetStatsHistory(HashSet<int> minerIds, DateTime fromUtc, DateTime toUtc)
        {
            var entry = new StatsHistoryEntry();
            foreach (var kvp in Read(minerIds, fromUtc, toUtc))
            {
                entry.MinerStatsEntries.Add(new StatsHistoryMiner
                {
                    MinerId = kvp.Key,
                    Uptime = kvp.Value.Average(d => d.Uptime),
                    Power = kvp.Value.Average(d => d.Power)
                });
            }
            return entry;
        }

        public Task<StatsHistoryEntry> GetStatsHistoryAsync(HashSet<int> minerIds, DateTime fromUtc, DateTime toUtc)
        {
            return Task.Run(() => GetStatsHistory(minerIds, fromUtc, toUtc));
        }
    }
}
