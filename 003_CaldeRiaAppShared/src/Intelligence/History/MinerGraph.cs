namespace CaldeRia.App.Shared.Intelligence.History
{
    /// <summary>
    /// Scaling of graph series.
    /// </summary>
    public static class MinerGraph
    {
        /// <summary>
        /// The largest power of 1000 not above the value (1 for values below 1000), so the values
        /// divided by it read as k, M, G and so on.
        /// </summary>
        public static double GetMetricFactor(double highestValue)
        {
            double factor = 1;
            while (highestValue >= factor * 1000)
            {
                factor *= 1000;
            }
            return factor;
        }
    }
}
