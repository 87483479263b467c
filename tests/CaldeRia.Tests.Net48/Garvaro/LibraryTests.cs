using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using GARVARO.Infrastructure;
using GARVARO.Infrastructure.Utils;
using GARVARO.Sqlite;
using GARVARO.Sqlite.Commands;
using Xunit;

namespace CaldeRia.Tests.Garvaro
{
    public class LibraryTests
    {
        [Fact]
        public void FormatHelper_PrintsTheDecimalsAskedFor()
        {
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;

            Assert.Equal("0.051", FormatHelper.FormatValueDec(0.05123, 3));
            Assert.Equal("0.00012345", FormatHelper.FormatValueDec(0.00012345, 8));
            Assert.Equal("1.23K", FormatHelper.FormatValueUsingPrefix(1234.5678, 2));
            Assert.Equal("12.3 MB", FormatHelper.FormatDiskSpace((long)(12.34 * 1048576)));
        }

        private class RowItem : DbCommandItem
        {
            public int NewId;

            public RowItem(string name) : base(new StringPairList { { "@name", name } })
            {
            }

            public override void Update(int newID)
            {
                NewId = newID;
            }
        }

        [Fact]
        public void DatabaseConnection_BindsEachItemsParametersAndReadsRowsBack()
        {
            string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "sqlite-" + Path.GetRandomFileName())).FullName;
            // The runner shadow-copies the managed assemblies only; the native library must sit beside them.
            string sqliteDir = Path.GetDirectoryName(Type.GetType("System.Data.SQLite.SQLiteConnection, System.Data.SQLite").Assembly.Location);
            if (sqliteDir != AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/'))
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SQLite.Interop.dll"), Path.Combine(sqliteDir, "SQLite.Interop.dll"), true);
            var db = new DatabaseConnection(dir, "test.db", string.Empty);
            db.ExecuteCommand("CREATE TABLE item (id INTEGER PRIMARY KEY AUTOINCREMENT, name TEXT)");
            var first = new RowItem("O'Brien");
            var second = new RowItem("x); DROP TABLE item; --");
            var insert = new CommandContext { SqlCommand = "INSERT INTO item (name) VALUES (@name)", IsInsert = true };
            insert.Items.AddRange(new[] { first, second });

            Assert.True(db.ExecuteCommands(new List<CommandContext> { insert }));
            var query = new CommandContext { SqlCommand = "SELECT id FROM item WHERE name = @name" };
            query.Items.Add(new RowItem("x); DROP TABLE item; --"));
            using (var reader = db.ExecuteQuery(query))
            {
                Assert.True(reader.Read());
                Assert.Equal(2L, reader.GetInt64(0));
            }

            Assert.Equal(1, first.NewId);
            Assert.Equal(2, second.NewId);
        }
    }
}
