/*
 * Device command kinds: GPU clock, memory clock, fan, intensity, enable, disable and reset, plus
 * enable and disable for PGA and ASIC devices.
 */
namespace CaldeRia.App.Shared.Intelligence.Properties
{
    public enum DeviceCommandPropertyType
    {
        GpuClock,
        GpuMemClock,
        GpuFanPercent,
        GpuIntensity,
        GpuEnable,
        GpuDisable,
        GpuReset,
        PgaEnable,
        PgaDisable,
        AsicEnable,
        AsicDisable
    }

}
