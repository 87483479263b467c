using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using CaldeRia.App.Shared.Account;
using CaldeRia.App.Shared.ClientServer.Interfaces;
using CaldeRia.Infrastructure.Contracts.Audit;
using CaldeRia.Infrastructure.Contracts.Hosts;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.ResourceAccess.Data.Audit;
using GARVARO.Infrastructure;
using GARVARO.Sqlite;
using GARVARO.Sqlite.Commands;

namespace CaldeRia.App.Shared.Audit
{
    /// <summary>
    /// Keeps the audit records (who did what, to which miner, when) in an SQLite file and reads
    /// them back by filter or by miner, newest first.
    /// </summary>
    public class AuditManager : IAuditManager, IAuditCS
    {
        public const string DatabaseFilename = "audit.db";

        private const string InsertSql = "INSERT INTO Audit (MinerId, DateUtc, Category, Action, Data, UserId, Username, Source, RuleId) VALUES (@minerId, @dateUtc, @category, @action, @data, @userId, @username, @source, @ruleId)";

        private readonly object sync = new object();
        private readonly DatabaseConnection connection;

        public AuditManager(string folder)
        {
            Directory.CreateDirectory(folder);
            connection = new DatabaseConnection(folder, DatabaseFilename, null);
            connection.ExecuteCommand("CREATE TABLE IF NOT EXISTS Audit (RowId INTEGER PRIMARY KEY AUTOINCREMENT, MinerId INTEGER, DateUtc INTEGER, Category INTEGER, Action INTEGER, Data TEXT, UserId INTEGER, Username TEXT, Source INTEGER, RuleId INTEGER)");
        }

        private static string Int(long value)
        {
            return value.ToString(CultureInfo.InvariantCulture);
        }

        private static DbCommandItem Item(AuditRecord record, AuditUser user, int minerId, string data)
        {
            var values = new StringPairList();
            values.Add("@minerId", Int(minerId));
            values.Add("@dateUtc", Int((record.DateUtc == default(DateTime) ? DateTime.UtcNow : record.DateUtc).Ticks));
            values.Add("@category", Int((int)record.Category));
            values.Add("@action", Int((int)record.Action));
            values.Add("@data", data ?? string.Empty);
            values.Add("@userId", Int(user?.Id ?? AuditDatabase.SystemId));
            values.Add("@username", user?.Username ?? string.Empty);
            values.Add("@source", Int((int)(user?.Source ?? AuditSource.System)));
            values.Add("@ruleId", Int(user?.RuleId ?? 0));
            return new DbCommandItem(values);
        }

        private void Write(List<DbCommandItem> items)
        {
            if (items.Count == 0)
            {
                return;
            }
            lock (sync)
            {
                connection.ExecuteCommands(new List<CommandContext> { new CommandContext { SqlCommand = InsertSql, Items = items } });
            }
        }

        public void AddAudit(AuditRecord record, AuditUser user)
        {
            if (record != null)
            {
                Write(new List<DbCommandItem> { Item(record, user, record.MinerId, record.Data) });
            }
        }

        /// <summary>
        /// A host change is written with the host's name when the record carries no text.
        /// </summary>
        public void AddAudit(AuditRecord record, AuditUser user, Host host)
        {
            if (record != null)
            {
                Write(new List<DbCommandItem> { Item(record, user, record.MinerId, string.IsNullOrEmpty(record.Data) ? host?.GetDescription() : record.Data) });
            }
        }

        /// <summary>
        /// One record per miner.
        /// </summary>
        public void AddAudit(AuditRecord record, AuditUser user, IEnumerable<MinerBase> miners)
        {
            if (record != null && miners != null)
            {
                Write(miners.Select(m => Item(record, user, m.ID, record.Data)).ToList());
            }
        }

        public void AddAudit(AuditRecord record, UserAccount user, AuditSource source = AuditSource.Unknown)
        {
            AddAudit(record, user == null ? null : new AuditUser(user.ID, user.Username, source));
        }

        public void AddAudit(List<AuditDataRecord> records)
        {
            if (records != null)
            {
                Write(records.Where(r => r?.Record != null).Select(r => Item(r.Record, r.User, r.Record.MinerId, r.Record.Data)).ToList());
            }
        }

        /// <summary>
        /// Filter fields left at their "any" value (user 0, action Unknown, category and source
        /// Unknown, no miners, no dates) do not narrow the result.
        /// </summary>
        public Task<List<AuditData>> GetAudit(AuditFilter auditFilter)
        {
            var filter = auditFilter ?? new AuditFilter();
            var where = new List<string>();
            var values = new StringPairList();
            if (filter.UserId != 0)
            {
                where.Add("UserId = @userId");
                values.Add("@userId", Int(filter.UserId));
            }
            if (filter.Action != AuditAction.Unknown)
            {
                where.Add("Action = @action");
                values.Add("@action", Int((int)filter.Action));
            }
            if (filter.Category != AuditCategory.Unknown)
            {
                where.Add("Category = @category");
                values.Add("@category", Int((int)filter.Category));
            }
            if (filter.Source != AuditSource.Unknown)
            {
                where.Add("Source = @source");
                values.Add("@source", Int((int)filter.Source));
            }
            if (filter.MinerIds?.Count > 0)
            {
                var names = filter.MinerIds.Select((id, i) => "@m" + i).ToList();
                int n = 0;
                foreach (var id in filter.MinerIds)
                {
                    values.Add("@m" + n++, Int(id));
                }
                where.Add("MinerId IN (" + string.Join(", ", names) + ")");
            }
            if (filter.FromDate.HasValue)
            {
                where.Add("DateUtc >= @from");
                values.Add("@from", Int(filter.FromDate.Value.ToUniversalTime().Ticks));
            }
            if (filter.ToDate.HasValue)
            {
                where.Add("DateUtc <= @to");
                values.Add("@to", Int(filter.ToDate.Value.ToUniversalTime().Ticks));
            }
            values.Add("@limit", Int(filter.Limit > 0 ? filter.Limit : 1000));

            var command = new CommandContext
            {
                SqlCommand = "SELECT RowId, MinerId, DateUtc, Category, Action, Data, UserId, Username, Source, RuleId FROM Audit"
                    + (where.Count > 0 ? " WHERE " + string.Join(" AND ", where) : string.Empty) + " ORDER BY RowId DESC LIMIT @limit"
            };
            command.Items.Add(new DbCommandItem(values));
            return Task.FromResult(Read(command));
        }

        public Task<List<AuditData>> GetAuditByMiner(int minerId)
        {
            return GetAudit(new AuditFilter { Category = AuditCategory.Unknown, Source = AuditSource.Unknown, MinerIds = new HashSet<int> { minerId } });
        }

        private List<AuditData> Read(CommandContext command)
        {
            var list = new List<AuditData>();
            lock (sync)
            {
                using (DbDataReader reader = connection.ExecuteQuery(command))
                {
                    while (reader.Read())
                    {
                        list.Add(new AuditData
                        {
                            RowId = Convert.ToInt32(reader.GetValue(0), CultureInfo.InvariantCulture),
                            MinerId = Convert.ToInt32(reader.GetValue(1), CultureInfo.InvariantCulture),
                            DateUtc = new DateTime(Convert.ToInt64(reader.GetValue(2), CultureInfo.InvariantCulture), DateTimeKind.Utc),
                            Category = (AuditCategory)Convert.ToInt32(reader.GetValue(3), CultureInfo.InvariantCulture),
                            Action = (AuditAction)Convert.ToInt32(reader.GetValue(4), CultureInfo.InvariantCulture),
                            Data = Convert.ToString(reader.GetValue(5), CultureInfo.InvariantCulture),
                            AuditUser = new AuditUser(Convert.ToInt32(reader.GetValue(6), CultureInfo.InvariantCulture), Convert.ToString(reader.GetValue(7), CultureInfo.InvariantCulture),
                                (AuditSource)Convert.ToInt32(reader.GetValue(8), CultureInfo.InvariantCulture), Convert.ToInt32(reader.GetValue(9), CultureInfo.InvariantCulture))
                        });
                    }
                }
            }
            return list;
        }
    }
}
