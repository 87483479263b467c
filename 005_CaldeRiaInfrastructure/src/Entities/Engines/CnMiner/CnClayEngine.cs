/*
 * Describes a single-algorithm CryptoNight engine: its download metadata, a fixed API port used as
 * both ends of the port scan, and the one API command used for reports.
 */
using CaldeRia.Infrastructure.Components.Currency;
using CaldeRia.Infrastructure.Contracts.Miner;
using System.Collections.Generic;

namespace CaldeRia.Infrastructure.Entities.Engines.CnMiner
{
    public class CnClayEngine : EngineBase
    {
        /// <summary>
        /// Both the start and the end scan port return this value, so the scan range holds exactly
        /// one port, 3333.
        /// </summary>
        public const int DefaultApiPort = 3333;
        public const string LogFile = "claylog.txt";

        public CnClayEngine() {}
        public override int StartScanPort { get { return DefaultApiPort; } }
        public override int EndScanPort { get { return DefaultApiPort; } }

        public override EngineInfo GetEngineInfo()
        {
            return new EngineInfo
            {
                SupportedAlgorithms = CoinAlgorithm.CryptoNight,
                Name = "ClaymoreXMRg",
                NameDetails = "(2.7+)",
                Info = "NVIDIA and AMD GPUs. Claymore's CryptoNote AMD & NVIDIA GPU Miner. Source available at https://bitcointalk.org/index.php?topic=765492.0",
                DownloadZip = "CryptoNote-v2_7.zip",
                DownloadUrl = "https://downloads.example/engines/CryptoNote-v2_7.zip",
                Executable = @"CpuMiner_v2_7.exe",
                ExtractPath = @"Release",
                InstancePath = @"CpuMiner_v2_7.exe",
            };
        }

        /// <summary>
        /// A new list is returned on each call, and it holds only the summary command.
        /// </summary>
        public override List<string> GetApiReportCommandList()
        {
            return new List<string> { "summary" };
        }
    }
}
