/*
 * Describes one GPU by its name, numeric id, vendor id and PCI bus.
 */
using System.Runtime.Serialization;


namespace CaldeRia.Infrastructure.Cloud.WebModels.SystemInfo
{
    public class GpuStatusModel
    {
        public GpuStatusModel()
        {
        }

        public string Name { get; set; }
        [DataMember(Name="id")]
        public int ID { get; set; }
        public int VendorId { get; set; }
        public int PciBusId { get; set; }
    }
}
