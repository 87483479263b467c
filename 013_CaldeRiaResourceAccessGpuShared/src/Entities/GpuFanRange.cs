/*
 * Holds a fixed minimum, maximum and default for a numeric setting, built from signed or unsigned
 * input.
 */
using System;

namespace CaldeRia.ResourceAccess.Gpu.Shared.Entities
{
    public class GpuFanRange
    {
        private readonly int _Min;
        private readonly int _Max;
        private readonly int _DefaultValue;

        public GpuFanRange()
        {
        }

        public GpuFanRange(int min, int max, int defaultValue = 0)
        {
            _Min = min;
            _Max = max;
            _DefaultValue = defaultValue;
        }

        public GpuFanRange(uint min, uint max, uint defaultValue = 0)
        {
            // Convert.ToInt32 throws OverflowException for a uint above int.MaxValue.
            _Min = Convert.ToInt32(min);
            _Max = Convert.ToInt32(max);
            _DefaultValue = Convert.ToInt32(defaultValue);
        }

        public int Min => _Min;

        public int Max => _Max;

        public int DefaultValue => _DefaultValue;

        /// <summary>
        /// False for an empty, reversed or non-positive range: 0..0 gives false, 20..100 gives
        /// true.
        /// </summary>
        public bool HasRange => Max > Min && Max > 0;
    }
}
