/*
 * Wraps a list of string key/value pairs and turns each pair into a SQLite parameter on demand.
 * Update does nothing here unless a subclass overrides it.
 */
using System.Collections.Generic;
using System.Data.SQLite;

using GARVARO.Infrastructure;

namespace GARVARO.Sqlite.Commands
{
    public class DbCommandItem
    {
        public DbCommandItem(StringPairList parameterList)
        {
            this.ParameterList = parameterList;
        }

        #region Properties
        private StringPairList parameterList;
        private StringPairList ParameterList
        {
            get
            {
                return this.parameterList;
            }
            set
            {
                this.parameterList = value;
            }
        }

        #endregion

        #region Methods
        /// <summary>
        /// Builds a new list on each call, with one parameter per pair in list order; an empty pair
        /// list gives an empty result.
        /// </summary>
        internal List<SQLiteParameter> GetParameters()
        {
            List<SQLiteParameter> paramList = new List<SQLiteParameter>();

            foreach (StringPair i in ParameterList)
            {
                // The object cast picks the name-and-value constructor, so the string becomes the
                // parameter value.
                paramList.Add(new SQLiteParameter(i.Key, (object)i.Value));
            }
            return paramList;
        }

        public virtual void Update(int newID)
        {

        }
        #endregion
    }
}
