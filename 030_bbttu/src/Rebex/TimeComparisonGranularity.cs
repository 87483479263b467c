namespace Rebex
{
    /// <summary>
    /// Specifies the granularity used when comparing times.
    /// </summary>
    public enum TimeComparisonGranularity
    {
        /// <summary>
        /// Times are compared exactly.
        /// </summary>
        None = 0,

        /// <summary>
        /// Times are compared with a precision of one second.
        /// </summary>
        Seconds = 1,

        /// <summary>
        /// Times are compared with a precision of two seconds.
        /// </summary>
        TwoSeconds = 2,

        /// <summary>
        /// Times are compared with a precision of one day.
        /// </summary>
        Days = 5,
    }
}
