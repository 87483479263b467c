/*
 * Holds the fan-slot count that sizes NvmlUnitFanSpeed's marshalled array.
 */
namespace CaldeRia.ResourceAccess.Gpu.Shared.Nvml;

public static class NvmlConstants
{
    public const int NVML_MAX_UNITFANSPEEDS = 24;
}
