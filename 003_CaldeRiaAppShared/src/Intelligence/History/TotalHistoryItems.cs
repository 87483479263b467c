namespace CaldeRia.App.Shared.Intelligence.History
{
    /// <summary>
    /// Sums of the figures of several miners in one time slot.
    /// </summary>
    public class TotalHistoryItems
    {
        public SampleTotal Temperature { get; } = new SampleTotal();
        public SampleTotal PowerUsage { get; } = new SampleTotal();
        public SampleTotal Profit { get; } = new SampleTotal();
        public SampleTotal Revenue { get; } = new SampleTotal();
        public SampleTotal Speed { get; } = new SampleTotal();
    }

    public class SampleTotal
    {
        public double Total { get; private set; }
        public int Count { get; private set; }

        public void AddSample(double value)
        {
            Total += value;
            Count++;
        }

        public double GetAvg()
        {
            return Count > 0 ? Total / Count : 0;
        }
    }
}
