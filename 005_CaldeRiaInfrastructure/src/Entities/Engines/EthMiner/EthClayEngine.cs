/*
 * Describes a multi-algorithm engine covering Blake2b, Decred, Ethereum, Lbry and Pascal. It gives
 * its download metadata, a fixed API port and the single report command it is asked for.
 */
using CaldeRia.Infrastructure.Components.Currency;
using System.Collections.Generic;

namespace CaldeRia.Infrastructure.Entities.Engines.EthMiner
{
    public class EthClayEngine : EngineBase
    {
        /// <summary>
        /// Returned as both the start and the end scan port, so the scan checks only port 3333.
        /// </summary>
        public const int DefaultApiPort = 3333;

        public EthClayEngine() {}
        public override int StartScanPort { get { return DefaultApiPort; } }
        public override int EndScanPort { get { return DefaultApiPort; } }

        public override EngineInfo GetEngineInfo()
        {
            // The five algorithms are combined into one flags value. The extract and instance
            // paths name the same folder.
            return new EngineInfo
            {
                SupportedAlgorithms = CoinAlgorithm.Blake2b | CoinAlgorithm.Decred | CoinAlgorithm.Ethereum | CoinAlgorithm.Lbry | CoinAlgorithm.Pascal,
                Name = "ClaymoreETHq",
                NameDetails = "(11.5+)",
                Info = "NVIDIA and AMD GPUs. Claymore's Ethereum AMD & NVIDIA GPU Miner. Source available at https://bitcointalk.org/index.php?topic=1433925.0",
                DownloadZip = "12.2-Ethereum_Claymore_AMD_NVIDIA_GPU_Miner_v12.2.zip",
                DownloadUrl = "https://downloads.example/engines/12.2-Ethereum_Claymore_AMD_NVIDIA_GPU_Miner_v12.2.zip",
                Executable = @"EthDcrMiner64.exe",
                ExtractPath = @"12.2",
                InstancePath = @"12.2"
            };
        }

        /// <summary>
        /// Only the summary command is requested, and a new list is returned on each call.
        /// </summary>
        public override List<string> GetApiReportCommandList()
        {
            return new List<string> { "summary" };
        }
    }
}
