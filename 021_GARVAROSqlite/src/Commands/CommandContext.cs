/*
 * Holds one SQL statement along with the parameter sets it is meant to run with, and a flag that
 * marks it as an insert. The class only stores these values and runs nothing itself.
 */
using System.Collections.Generic;
using System.Data.SQLite;

namespace GARVARO.Sqlite.Commands
{
    public class CommandContext
    {
        public CommandContext()
        {
            // Items starts as an empty list so callers can add parameter sets at once; the setter
            // can still swap in another list.
            this.Items = new List<DbCommandItem>();
        }

        #region Methods
        #endregion

        #region Properties

        private string sqlCommand;
        public string SqlCommand
        {
            get
            {
                return this.sqlCommand;
            }
            set
            {
                this.sqlCommand = value;
            }
        }

        private List<DbCommandItem> items;
        public List<DbCommandItem> Items
        {
            get
            {
                return this.items;
            }
            set
            {
                this.items = value;
            }
        }

        private bool isInsert;
        public bool IsInsert
        {
            get
            {
                return this.isInsert;
            }
            set
            {
                this.isInsert = value;
            }
        }
        #endregion
    }
}
