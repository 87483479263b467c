/*
 * Passes script device commands (GPU clocks, fan, intensity, enable, disable and reset, plus FPGA
 * and ASIC enable and disable) directly to one command facade owned by each DeviceProvider. None
 * of the methods checks the miner, the device IDs or the values itself. The deviceIds string is
 * passed on unchanged.
 */
using CaldeRia.App.Shared.CommandProcessing;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.ScriptInterface;
using GARVARO.Infrastructure;

namespace CaldeRia.App.Shared.Intelligence.Scripting.Providers
{
    public class DeviceProvider : IDeviceProvider
    {
        /// <summary>
        /// The field initializer runs on every construction, before the constructor body. It
        /// resolves the factory from ObjectContainer, so that container must already have an
        /// IMinerCmdFacadeFactory registered when a ContextProviderImpl is created.
        /// </summary>
        IMinerCmdFacade cmdFacade = ObjectContainer.Get<IMinerCmdFacadeFactory>().Create(true, true, false, false, null);

        public DeviceProvider()
        {
        }

        public void GpuClock(IMinerBase miner, string deviceIds, int valueMhz)
        {
            cmdFacade.GpuClock(miner, deviceIds, valueMhz);
        }

        public void GpuMemClock(IMinerBase miner, string deviceIds, int valueMhz)
        {
            cmdFacade.GpuMemClock(miner, deviceIds, valueMhz);
        }

        public void GpuFanPercent(IMinerBase miner, string deviceIds, int valuePercent)
        {
            cmdFacade.GpuFanPercent(miner, deviceIds, valuePercent);
        }

        public void GpuIntensity(IMinerBase miner, string deviceIds, int value)
        {
            cmdFacade.GpuIntensity(miner, deviceIds, value);
        }

        public void GpuEnable(IMinerBase miner, string deviceIds)
        {
            cmdFacade.GpuEnable(miner, deviceIds);
        }

        public void GpuDisable(IMinerBase miner, string deviceIds)
        {
            cmdFacade.GpuDisable(miner, deviceIds);
        }

        public void GpuReset(IMinerBase miner, string deviceIds)
        {
            cmdFacade.GpuReset(miner, deviceIds);
        }

        public void FpgaEnable(IMinerBase miner, string deviceIds)
        {
            cmdFacade.FpgaEnable(miner, deviceIds);
        }

        public void FpgaDisable(IMinerBase miner, string deviceIds)
        {
            cmdFacade.FpgaDisable(miner, deviceIds);
        }

        public void AsicEnable(IMinerBase miner, string deviceIds)
        {
            cmdFacade.AsicEnable(miner, deviceIds);
        }

        public void AsicDisable(IMinerBase miner, string deviceIds)
        {
            cmdFacade.AsicDisable(miner, deviceIds);
        }
    }
}
