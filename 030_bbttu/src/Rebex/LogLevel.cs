namespace Rebex
{
    /// <summary>
    /// Defines log levels for a log of a component.
    /// </summary>
    /// <remarks>
    /// There are several predefined log levels. Log level is a number (32b integer) where lower value
    /// corresponds to log level with higher information value (such as <see cref="P:Rebex.LogLevel.Verbose" />).
    /// </remarks>
    public enum LogLevel
    {
        /// <summary>
        /// Most detailed log level. All available information are processed.
        /// </summary>
        Verbose = 10,

        /// <summary>
        /// Information level that is valuable for debugging - only debug and more important information are logged.
        /// </summary>
        Debug = 20,

        /// <summary>
        /// Default log level - brief description about component progress and key parameters is logged.
        /// </summary>
        Info = 30,

        /// <summary>
        /// Only critical alerts are registered.
        /// </summary>
        Error = 40,

        /// <summary>
        /// No information is logged.
        /// </summary>
        Off = int.MaxValue, // 0x7FFFFFFF
    }
}
