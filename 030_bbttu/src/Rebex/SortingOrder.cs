namespace Rebex
{
    /// <summary>
    /// Specifies the sorting order.
    /// </summary>
    public enum SortingOrder
    {
        /// <summary>
        /// Items are sorted in ascending order.
        /// </summary>
        Ascending = 0,

        /// <summary>
        /// Items are sorted in descending order.
        /// </summary>
        Descending = 1,
    }
}
