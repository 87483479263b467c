/*
 * Wraps a single value of any type in a settable holder.
 */
namespace CaldeRia.ResourceAccess.Gpu.Shared.Entities;

public class GpuValue<T>
{
    public GpuValue()
    {
    }

    public GpuValue(T value)
    {
        this.Value = value;
    }

    public T Value { get; set; }
}
