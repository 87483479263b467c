using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Components.ApiSocket;
using GARVARO.Infrastructure;

namespace CaldeRia.Infrastructure.Engines.Common.Api
{
    /// <summary>
    /// Chooses the API processor for a miner's engine. The cgminer-style socket API is the one
    /// the software definitions' engines speak.
    /// </summary>
    public static class ApiProcessorFactory
    {
        public static IApiProcessor GetController(MinerBase miner)
        {
            return GetApiProcessor(miner.EngineType, default(AsicHardwareType));
        }

        public static IApiProcessor GetController(string deviceEngine, AsicHardwareType hw)
        {
            return GetApiProcessor(deviceEngine, hw);
        }

        public static IApiProcessor GetApiProcessor(string engineType, AsicHardwareType hw)
        {
            return new CgminerApiProcessor(ObjectContainer.Get<IApiSocketSettingsProvider>());
        }
    }
}
