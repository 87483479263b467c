using System.Collections.Generic;
using CaldeRia.Infrastructure.Contracts.Miner;

namespace CaldeRia.Infrastructure.Engines.Common.Api
{
    /// <summary>
    /// Routes commands, raw requests, connection tests and scans to the API controller that fits
    /// each miner.
    /// </summary>
    public interface IApiController
    {
        ApiResult ExecuteCommand(MinerBase miner, ApiCommand command, string deviceId, ApiRequestSettings requestSettings);

        string ExecuteRequest(MinerBase miner, string requestCommand, string deviceId);

        void ScheduleQueries(int minerId, List<int> affectedDeviceIds);

        bool TestMinerConnection(MinerBase miner, string hostname, string deviceEngine, AsicHardwareType hw);

        ControllerScanResult ScanMinerWithHardware(string ipV4Address, int port, string deviceEngine, AsicHardwareType hw);
    }
}
