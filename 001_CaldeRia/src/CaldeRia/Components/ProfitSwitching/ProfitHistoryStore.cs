using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Globalization;
using System.IO;
using CaldeRia.Components.ProfitSwitching.Pools;
using CaldeRia.ResourceAccess.Data.Contracts;
using GARVARO.Infrastructure;
using GARVARO.Sqlite;
using GARVARO.Sqlite.Commands;

namespace CaldeRia.ResourceAccess.Data.Log
{
    /// <summary>
    /// The switching decisions of each miner, kept in ProfitHistory.db in the local data folder:
    /// every saved decision stays, and Load gives the latest one of a miner.
    /// </summary>
    public class ProfitHistoryStore
    {
        private const string DatabaseFilename = "ProfitHistory.db";

        private static readonly object sync = new object();

        private DatabaseConnection connection;

        private DatabaseConnection Connection()
        {
            if (connection == null)
            {
                string folder = ObjectContainer.Get<IStorageManager>().GetLocalDataPath();
                Directory.CreateDirectory(folder);
                connection = new DatabaseConnection(folder, DatabaseFilename, null);
                connection.ExecuteCommand("CREATE TABLE IF NOT EXISTS ProfitHistory (MinerId INTEGER, Ts INTEGER, Rank INTEGER, PoolId INTEGER, PoolUrl TEXT, Coin TEXT, Profit REAL, Priority INTEGER)");
            }
            return connection;
        }

        public void Save(int minerId, PoolProfitList poolProfitList)
        {
            string ts = DateTime.UtcNow.Ticks.ToString(CultureInfo.InvariantCulture);
            var items = new List<DbCommandItem>();
            for (int rank = 0; rank < poolProfitList.PoolList.Count; rank++)
            {
                var p = poolProfitList.PoolList[rank];
                var values = new StringPairList();
                values.Add("@minerId", minerId.ToString(CultureInfo.InvariantCulture));
                values.Add("@ts", ts);
                values.Add("@rank", rank.ToString(CultureInfo.InvariantCulture));
                values.Add("@poolId", p.Pool.ID.ToString(CultureInfo.InvariantCulture));
                values.Add("@poolUrl", p.Pool.Url ?? string.Empty);
                values.Add("@coin", p.Pool.Coin?.ShortName ?? string.Empty);
                values.Add("@profit", p.Profit.ToString("R", CultureInfo.InvariantCulture));
                values.Add("@priority", p.Priority.ToString(CultureInfo.InvariantCulture));
                items.Add(new DbCommandItem(values));
            }
            if (items.Count == 0)
                return;
            lock (sync)
            {
                Connection().ExecuteCommands(new List<CommandContext> { new CommandContext
                {
                    SqlCommand = "INSERT INTO ProfitHistory (MinerId, Ts, Rank, PoolId, PoolUrl, Coin, Profit, Priority) VALUES (@minerId, @ts, @rank, @poolId, @poolUrl, @coin, @profit, @priority)",
                    Items = items
                } });
            }
        }

        /// <summary> The pools of the miner's latest decision, the most profitable first. </summary>
        public List<ProfitSwitchRecord> Load(int minerId)
        {
            var list = new List<ProfitSwitchRecord>();
            var values = new StringPairList();
            values.Add("@minerId", minerId.ToString(CultureInfo.InvariantCulture));
            var command = new CommandContext
            {
                SqlCommand = "SELECT MinerId, Ts, Rank, PoolId, PoolUrl, Coin, Profit, Priority FROM ProfitHistory WHERE MinerId = @minerId AND Ts = (SELECT MAX(Ts) FROM ProfitHistory WHERE MinerId = @minerId) ORDER BY Rank"
            };
            command.Items.Add(new DbCommandItem(values));
            lock (sync)
            {
                using (DbDataReader reader = Connection().ExecuteQuery(command))
                {
                    while (reader.Read())
                    {
                        list.Add(new ProfitSwitchRecord
                        {
                            MinerId = Convert.ToInt32(reader.GetValue(0), CultureInfo.InvariantCulture),
                            Time = new DateTime(Convert.ToInt64(reader.GetValue(1), CultureInfo.InvariantCulture), DateTimeKind.Utc),
                            Rank = Convert.ToInt32(reader.GetValue(2), CultureInfo.InvariantCulture),
                            PoolId = Convert.ToInt32(reader.GetValue(3), CultureInfo.InvariantCulture),
                            PoolUrl = Convert.ToString(reader.GetValue(4), CultureInfo.InvariantCulture),
                            Coin = Convert.ToString(reader.GetValue(5), CultureInfo.InvariantCulture),
                            Profit = Convert.ToDouble(reader.GetValue(6), CultureInfo.InvariantCulture),
                            Priority = Convert.ToInt32(reader.GetValue(7), CultureInfo.InvariantCulture)
                        });
                    }
                }
            }
            return list;
        }
    }
}
