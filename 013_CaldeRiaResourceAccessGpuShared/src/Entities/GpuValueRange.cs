/*
 * Describes an integer range with a minimum, maximum, default and step size, all fixed once the
 * range is constructed.
 */
namespace CaldeRia.ResourceAccess.Gpu.Shared.Entities;

using System;

public class GpuValueRange
{
    public GpuValueRange()
    {
        // Steps is set to 1 so that a range built without arguments still has a nonzero step.
        this.Steps = 1;
    }

    public GpuValueRange(int min, int max, int defaultValue, int steps = 1)
    {
        this.Min = min;
        this.Max = max;
        this.DefaultValue = defaultValue;
        this.Steps = steps;
    }

    public GpuValueRange(uint min, uint max, uint defaultValue, int steps = 1)
    {
        // Convert.ToInt32 throws OverflowException for an unsigned value above int.MaxValue.
        this.Min = Convert.ToInt32(min);
        this.Max = Convert.ToInt32(max);
        this.DefaultValue = Convert.ToInt32(defaultValue);
        this.Steps = steps;
    }

    public int Min { get; }

    public int Max { get; }

    public int Steps { get; }

    public int DefaultValue { get; }

    /// <summary>
    /// A range from 0 to 0 reports no range, because Max must be strictly greater than Min.
    /// </summary>
    public bool HasRange => this.Max > this.Min;
}
