/*
 * Describes one adjustable GPU clocking property by name, with its current value, its default and
 * the allowed Min to Max range.
 */
using CaldeRia.Infrastructure.Contracts.GPU;

namespace CaldeRia.Infrastructure.Cloud.WebModels.Gpu
{
    public class GpuClockingParamModel
    {
        public GpuClockingParamModel()
        {
        }
        public string Property { get; set; }

        public int Value { get; set; }

        public int DefaultValue { get; set; }

        public int Min { get; set; }

        public int Max { get; set; }
    }
}
