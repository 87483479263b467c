/*
 * Requests one GPU clocking change: a property and a value, plus optional set-default and auto
 * flags that stay null when not given.
 */
namespace CaldeRia.Infrastructure.Cloud.WebModels.Gpu
{
    public class GpuSetClockingModel
    {
        public GpuSetClockingModel()
        {
        }
        public string Property { get; set; }

        public int Value { get; set; }

        public bool? SetDefault { get; set; }

        public bool? Auto { get; set; }
    }
}
