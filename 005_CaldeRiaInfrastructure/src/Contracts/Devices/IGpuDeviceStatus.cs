/*
 * Settable GPU description fields: the name, subvendor name, total memory, memory vendor and type,
 * and the PCI bus id held as an int.
 */
namespace CaldeRia.Infrastructure.Contracts.Devices
{
    public interface IGpuDeviceStatus
    {
        string Name { get; set; }
        string SubvendorName { get; set; }
        int TotalMemory { get; set; }
        string MemoryVendor { get; set; }
        string MemoryType { get; set; }
        int PciBusId { get; set; }
    }
}
