/*
 * Relative time points, named by minutes or seconds ago.
 */
namespace CaldeRia.App.Shared.Intelligence.Properties
{
    public enum TimePropertyType
    {
        Current,
        OneMinAgo,
        TwoMinAgo,
        ThreeMinAgo,
        FourMinAgo,
        FiveMinAgo,
        SixMinAgo,
        EightMinAgo,
        TenMinAgo,
        MinAgo12,
        MinAgo14,
        MinAgo16,
        MinAgo18,
        MinAgo20,
        /// <summary>
        /// FiveSecsAgo is the last member, so numeric order does not follow time order. The minute
        /// steps also skip seven and nine.
        /// </summary>
        FiveSecsAgo,
    }
}
