/*
 * Describes an Equihash-only engine with its download metadata, a single fixed API port and a
 * one-command report list.
 */
using CaldeRia.Infrastructure.Components.Currency;
using System.Collections.Generic;

namespace CaldeRia.Infrastructure.Entities.Engines.ZecMiner
{
    public class ZecClayEngine : EngineBase
    {
        /// <summary>
        /// Both the start and the end scan port return this value, so the scan range is the single
        /// port 3333.
        /// </summary>
        public const int DefaultApiPort = 3333;
        public const string LogFile = "claylog.txt";

        public ZecClayEngine() {}
        public override int StartScanPort { get { return DefaultApiPort; } }
        public override int EndScanPort { get { return DefaultApiPort; } }

        public override EngineInfo GetEngineInfo()
        {
            // Built anew on each call. ExtractPath and InstancePath both point at the Release
            // folder.
            return new EngineInfo
            {
                SupportedAlgorithms = CoinAlgorithm.Equihash,
                Name = "ClaymoreZEC",
                NameDetails = "(8.4+)",
                Info = "NVIDIA and AMD GPUs. Claymore's CryptoNote AMD & NVIDIA GPU Miner. Source available at https://bitcointalk.org/index.php?topic=765492.0",
                DownloadZip = "ClaymoreZCashAMDv8.zip",
                DownloadUrl = "https://downloads.example/engines/ClaymoreZCashAMDv8.zip",
                Executable = @"ZecMiner64.exe",
                ExtractPath = @"Release",
                InstancePath = @"Release"
            };
        }

        /// <summary>
        /// Only the summary command is requested, and a new list is returned on every call.
        /// </summary>
        public override List<string> GetApiReportCommandList()
        {
            return new List<string> { "summary" };
        }
    }
}
