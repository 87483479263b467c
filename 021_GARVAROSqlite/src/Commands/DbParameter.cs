namespace GARVARO.Sqlite.Commands
{
    /// <summary>
    /// Class for database parameters
    /// </summary>
    public class DbParameter
    {
        /// <summary>
        /// Default Constructor
        /// </summary>
        public DbParameter()
        {
        }

        /// <summary>
        /// Overload Constructor
        /// </summary>
        /// <param name="field">Column Name</param>
        /// <param name="value">Value (string, number, boolean)</param>
        public DbParameter(string field, object value)
        {
            // Field is the parameter name matched against the SQL text; Value is the value bound
            // to it.
            Field = field;
            Value = value;
        }

        /// <summary>
        /// Unique column name
        /// </summary>
        public string Field { get; set; }

        /// <summary>
        /// The value to write in the cell
        /// </summary>
        public object Value { get; set; }
    }
}
