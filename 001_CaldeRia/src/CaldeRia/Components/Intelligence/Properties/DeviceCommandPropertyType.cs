/*
 * Device-level commands on GPUs, PGAs and ASICs: clocks, fan, intensity, enable, disable and
 * reset.
 */
namespace CaldeRia.Components.Intelligence.Properties {
	public enum DeviceCommandPropertyType {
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
        AsicDisable,
    }

}
