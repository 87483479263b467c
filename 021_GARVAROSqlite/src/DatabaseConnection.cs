/*
 * Keeps one SQLite connection to a database file, opened at construction, creating the file if it
 * is missing and adding a password only when one is given. Reads return a data reader bound with
 * the first item's parameters. A plain string command runs in its own transaction. A list of
 * command contexts runs in one shared transaction: each context binds its parameter objects once,
 * then overwrites their values for every item, and inserts hand the new row id back to the item.
 * Open failures are logged and rethrown, while batch failures are logged and reported as false.
 */
using GARVARO.Sqlite.Commands;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SQLite;
using System.IO;

namespace GARVARO.Sqlite
{
    /// <summary>
    /// Controls database connection.
    /// </summary>
    public class DatabaseConnection
    {
        /// <summary>
        /// Stays null until OpenConnection succeeds; every execute method uses this connection.
        /// </summary>
        private SQLiteConnection _connection = null;
        private readonly string _path;
        private readonly string _password;

        public DatabaseConnection(string path, string filename, string password)
        {
            _path = Path.Combine(path, filename);
            _password = password;
            OpenConnection();
        }

        /// <summary>
        /// Open a database connection.
        /// </summary>
        private void OpenConnection()
        {
            try
            {
               
                // Any earlier connection is closed before it is replaced, so two are never left
                // open.
                if (_connection != null)
                    _connection.Close();

                if (!File.Exists(_path))
                    SQLiteConnection.CreateFile(_path);

                // The password part is added only when it is non-empty, e.g. folder "data" and
                // file "app.db" with an empty password give "Data Source=data\app.db".
                _connection = new SQLiteConnection("Data Source=" + _path + (string.IsNullOrEmpty(_password) ? string.Empty : ";password=" + _password));
                _connection.Open();
            }
            catch (Exception ex)
            {
                // Failures are logged and then passed on to the caller.
                Infrastructure.Logger.LogException(ex);
                throw;
            }
        }

        /// <summary>Executes a SQL query. Returns a <see cref="System.Data.SQLite.SQLiteDataReader">SQLiteDataReader</see> object.</summary>
        /// <param name="command">Sql query</param>
        /// <returns><see cref="System.Data.SQLite.SQLiteDataReader"/> objects that contain the result.</returns>
        public DbDataReader ExecuteQuery(CommandContext command)
        {
            SQLiteDataReader rdr;
            using (var cmd = new SQLiteCommand(_connection))
            {
                cmd.CommandText = command.SqlCommand;
                if (command.Items.Count > 0)
                {
                    // Only the first item's parameters are bound, so any other items are ignored
                    // when reading.
                    cmd.Parameters.AddRange(command.Items[0].GetParameters().ToArray());
                }

                rdr = cmd.ExecuteReader();
            }

            // The caller owns the returned reader and must dispose it.
            return rdr;
        }

        /// <summary>Execute a simple command.</summary>
        /// <param name="command">Command</param>
        public void ExecuteCommand(string command)
        {
            // The transaction commits only if ExecuteNonQuery does not throw; otherwise disposal
            // undoes it.
            using (var transaction = _connection.BeginTransaction())
            {
                using (SQLiteCommand cmd = new SQLiteCommand(_connection))
                {
                    cmd.CommandText = command;
                    cmd.ExecuteNonQuery();
                }

                transaction.Commit();
            }
        }

        public bool ExecuteCommands(List<CommandContext> commandList)
        {
            bool isSuccess = false;

            try
            {
                // If any context throws, Commit is never reached, so the whole batch is undone,
                // the exception is logged and false is returned.
                using (var transaction = _connection.BeginTransaction())
                {
                    foreach (CommandContext commandContext in commandList)
                    {
                        ExecuteCommand(commandContext);
                    }

                    transaction.Commit();
                }

                isSuccess = true;

            }
            catch (Exception ex)
            {
                Infrastructure.Logger.LogException(ex);
            }

            return isSuccess;
        }

        private void ExecuteCommand(CommandContext command)
        {
            using (var cmd = new SQLiteCommand(_connection))
            {

                cmd.CommandText = command.SqlCommand;
                if (command.Items.Count == 0) //We we want to just execute a command with no parameters
                {
                    // A parameterless command containing this text is skipped without running.
                    if (command.SqlCommand.Contains("DELETE FROM SQLITE_SEQUENCE")) { return; }
                    cmd.ExecuteNonQuery();
                    return;
                }

                // Values are later copied by position, so each item must give its parameters in
                // the first item's order and no more of them, or the index goes out of range.
                cmd.Parameters.AddRange(command.Items[0].GetParameters().ToArray()); //<-- Adding parameters only once
                foreach (DbCommandItem dbCommand in command.Items)
                {
                    List<SQLiteParameter> listParameters = dbCommand.GetParameters();
                    for (int i = 0; i < listParameters.Count; i++)
                    {
                        cmd.Parameters[i].Value = listParameters[i].Value;
                    }

                    cmd.ExecuteNonQuery();

                    if (command.IsInsert)
                    {
                        using (var idCmd = new SQLiteCommand("SELECT last_insert_rowid()", _connection))
                        {
                            // last_insert_rowid reports the row most recently inserted on this
                            // connection, which is the row just written by this item.
                            int id = Convert.ToInt32(idCmd.ExecuteScalar());
                            dbCommand.Update(id);
                        }
                    }

                }
            }
        }

    }

}
