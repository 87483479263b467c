/*
 * Minimal GPU description: a name, a PCI bus id, a global device id, and vendor checks.
 */
namespace CaldeRia.Infrastructure.Contracts.Status.System
{
    public interface IBasicGpuStatus
    {
        string Name { get; set; }
        int PciBusId { get; set; }
        int GlobalDeviceId { get; set; }

        bool IsAmd();
        bool IsNvidia();
        bool IsIntel();
    }
}
