namespace Rebex
{
    /// <summary>
    /// Interval bound mode which specifies whether the given bound is included in the interval or not.
    /// </summary>
    public enum IntervalBoundMode
    {
        /// <summary>
        /// Interval bound is included.
        /// </summary>
        Include,

        /// <summary>
        /// Interval bound is excluded.
        /// </summary>
        Exclude,
    }
}
