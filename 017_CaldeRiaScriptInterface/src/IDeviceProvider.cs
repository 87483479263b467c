/*
 * Declares per-device controls on a miner: GPU core and memory clocks in MHz, fan speed in
 * percent, intensity, and enable, disable or reset. It also declares enable and disable for FPGA
 * and ASIC devices. Every call selects devices through a deviceIds string rather than a single
 * index.
 */
using CaldeRia.Infrastructure.Contracts.Miner;

namespace CaldeRia.ScriptInterface
{
    public interface IDeviceProvider
    {
        void GpuClock(IMinerBase miner, string deviceIds, int valueMhz);

        void GpuMemClock(IMinerBase miner, string deviceIds, int valueMhz);

        void GpuFanPercent(IMinerBase miner, string deviceIds, int valuePercent);

        /// <summary>
        /// Intensity takes a bare int with no unit in its name, unlike the clock and fan setters.
        /// </summary>
        void GpuIntensity(IMinerBase miner, string deviceIds, int value);

        void GpuEnable(IMinerBase miner, string deviceIds);

        void GpuDisable(IMinerBase miner, string deviceIds);

        void GpuReset(IMinerBase miner, string deviceIds);

        void FpgaEnable(IMinerBase miner, string deviceIds);

        void FpgaDisable(IMinerBase miner, string deviceIds);

        void AsicEnable(IMinerBase miner, string deviceIds);

        void AsicDisable(IMinerBase miner, string deviceIds);
    }
}
