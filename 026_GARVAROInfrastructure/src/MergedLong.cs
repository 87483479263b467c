namespace GARVARO.Infrastructure
{
    /// <summary> Sum and count of samples, for their average. </summary>
    public class MergedLong
    {
        private long _sum;

        public long Samples { get; private set; }

        public void AddSample(long value)
        {
            _sum += value;
            Samples++;
        }

        public long GetAvg()
        {
            return Samples == 0 ? 0 : _sum / Samples;
        }
    }
}
