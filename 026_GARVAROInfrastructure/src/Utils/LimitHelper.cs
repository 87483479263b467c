namespace GARVARO.Infrastructure.Utils
{
    /// <summary> Keeps numbers inside a range. </summary>
    public static class LimitHelper
    {
        /// <summary> The value, raised to min or lowered to max when outside them. </summary>
        public static int LimitToRange(int value, int min, int max)
        {
            if (value < min) return min;
            if (value > max) return max;
            return value;
        }
    }
}
