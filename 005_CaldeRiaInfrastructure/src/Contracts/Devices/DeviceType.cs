/*
 * Implicitly numbered from Unknown (0) to INTEL (8). The mixed-case names alias GPU, PGA, ASIC and
 * CPU.
 */
namespace CaldeRia.Infrastructure.Contracts.Devices
{
    public enum DeviceType
    {
        Unknown,
        GPU,
        PGA,
        ASIC,
        USB,
        CPU,
        AMD,
        NVIDIA,        
        INTEL,
        Gpu = GPU,
        Fpga = PGA,
        Asic = ASIC,
        Cpu = CPU
    }
}
