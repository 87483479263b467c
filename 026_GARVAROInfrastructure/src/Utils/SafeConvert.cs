using System;

namespace GARVARO.Infrastructure.Utils
{
    public static class SafeConvert
    {
        /// <summary> Rounds to an int, clamped to its range; NaN gives 0. </summary>
        public static int ToInt32(double value)
        {
            if (double.IsNaN(value)) return 0;
            if (value >= int.MaxValue) return int.MaxValue;
            if (value <= int.MinValue) return int.MinValue;
            return Convert.ToInt32(value);
        }
    }
}
