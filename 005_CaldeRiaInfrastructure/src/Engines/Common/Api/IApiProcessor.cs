using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.Status;

namespace CaldeRia.Infrastructure.Engines.Common.Api
{
    /// <summary>
    /// Reads one kind of miner API: its status into a status update, commands, raw requests,
    /// connection tests and scans.
    /// </summary>
    public interface IApiProcessor
    {
        /// <summary>
        /// Queries the miner and fills the status update; sets the miner's API state.
        /// </summary>
        void ProcessMiner(MinerBase miner, StatusUpdate status);

        ApiResult ExecuteNonQuery(MinerBase miner, ApiCommand command, string deviceId, ApiRequestSettings requestSettings);

        /// <summary>
        /// The API's raw answer to a request, or null when the miner did not answer.
        /// </summary>
        string SendRequest(MinerBase miner, string requestCommand, string deviceId);

        bool TestMiner(MinerBase miner, string hostname);

        ControllerScanResult ScanMiner(string ipV4Address, int port);
    }
}
