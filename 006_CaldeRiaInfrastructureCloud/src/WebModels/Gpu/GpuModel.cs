/*
 * Describes one GPU by id, name, temperature, PCI bus, power and UUID, together with its list of
 * clocking parameters.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace CaldeRia.Infrastructure.Cloud.WebModels.Gpu
{
    public class GpuModel
    {
        /// <summary>
        /// The backing list starts empty, so a new GpuModel reports no parameters rather than null.
        /// The setter can still replace it with null.
        /// </summary>
        private List<GpuClockingParamModel> _ClockingParameters = new List<GpuClockingParamModel>();
        public GpuModel()
        {
        }
        [DataMember(Name = "id")]
        public int ID { get; set; }
        public string Name { get; set; }

        public int Temperature { get; set; }

        public int PciBusId { get; set; }

        public int Power { get; set; }

        public string Uuid { get; set; }

        public List<GpuClockingParamModel> ClockingParameters { get => _ClockingParameters; set => _ClockingParameters = value; }
    }
}
