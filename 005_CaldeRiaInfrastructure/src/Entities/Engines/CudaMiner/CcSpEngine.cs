/*
 * Maps between CoinAlgorithm values and the lowercase kernel names this engine understands, and
 * describes its download and reporting setup. GetEffectiveKernelAlgorithm picks a name from the
 * pool's coin and falls back to the managed miner's algorithm. GetAlgorithmByString translates a
 * name back to an algorithm. Both directions read the same static dictionary, so a new entry there
 * works both ways.
 */
using CaldeRia.Infrastructure.Components.Currency;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.Monitor;
using CaldeRia.Infrastructure.Contracts.Pool;
using System;
using System.Collections.Generic;

namespace CaldeRia.Infrastructure.Entities.Engines.CudaMiner
{
    public class CcSpEngine : EngineBase
    {
        /// <summary>
        /// This value is used as both the start and the end scan port, so only port 4068 is
        /// scanned.
        /// </summary>
        public const int DefaultApiPort = 4068;
        /// <summary>
        /// NeoScrypt has a name here but is not in SupportedAlgorithms, so it can be translated yet
        /// is not advertised. Nist5 maps to "nist5", so both directions of lookup use that name.
        /// </summary>
        private static Dictionary<CoinAlgorithm, string> _algorithmKernelEffectiveNames = new Dictionary<CoinAlgorithm, string>
            {
                 { CoinAlgorithm.Scrypt, "scrypt" }
                ,{ CoinAlgorithm.NeoScrypt, "neoscrypt" }
                ,{ CoinAlgorithm.SHA3, "sha3d" }
                ,{ CoinAlgorithm.X11, "x11" }
                ,{ CoinAlgorithm.X13, "x13" }
                ,{ CoinAlgorithm.X15, "x15" }
                ,{ CoinAlgorithm.Groestl, "groestl" }
                ,{ CoinAlgorithm.Nist5, "nist5" }
                ,{ CoinAlgorithm.Lyra2REv2, "lyra2v2" }
                ,{ CoinAlgorithm.Qubit, "qubit" }
                ,{ CoinAlgorithm.Quark, "quark" }
            };

        public CcSpEngine() {}

        public override int StartScanPort { get { return DefaultApiPort; } }
        public override int EndScanPort { get { return DefaultApiPort; } }

        public override EngineInfo GetEngineInfo()
        {
            return new EngineInfo
            {
                SupportedAlgorithms = CoinAlgorithm.Scrypt | CoinAlgorithm.SHA3 | CoinAlgorithm.X11 | CoinAlgorithm.X13 | CoinAlgorithm.X15 | CoinAlgorithm.Groestl | CoinAlgorithm.Nist5 | CoinAlgorithm.Qubit | CoinAlgorithm.Quark | CoinAlgorithm.Lyra2REv2,
                Name = "ccMiner",
                NameDetails = "(Scrypt+/Sp)",
                Info = "Nvidia CUDA",
                DownloadZip = "Nvidia_ccminer_v2_0_2.zip",
                DownloadUrl = "https://downloads.example/engines/Nvidia-ccminer_v2_0_2.zip",
                Executable = @"ccminer_v2.0.2.exe",
                ExtractPath = @"v2",
                InstancePath = @"v2"
            };
        }

        /// <summary>
        /// Does a reverse lookup by comparing the input with every kernel name, ignoring case. It
        /// returns Unspecified for null, empty or unknown input. For example "X11" gives
        /// CoinAlgorithm.X11, but "sha3" gives Unspecified because the stored name is "sha3d".
        /// </summary>
        public CoinAlgorithm GetAlgorithmByString(String str)
        {
            var alg = CoinAlgorithm.Unspecified;

            if (!String.IsNullOrEmpty(str))
            {
                // The dictionary values are distinct, so at most one entry can match. The break
                // only stops the scan early.
                foreach (var key in _algorithmKernelEffectiveNames)
                {
                    if (str.Equals(key.Value, StringComparison.OrdinalIgnoreCase))
                    {
                        alg = key.Key;
                        break;
                    }
                }
            }

            return alg;
        }

        /// <summary>
        /// Returns an empty string instead of throwing when the algorithm has no entry, so callers
        /// can test for a miss with IsNullOrEmpty.
        /// </summary>
        private string GetEffectiveKernelAlgorithmBase(CoinAlgorithm algorithm)
        {
            var alg = String.Empty;
            if (_algorithmKernelEffectiveNames.ContainsKey(algorithm))
            {
                alg = _algorithmKernelEffectiveNames[algorithm];
            }

            return alg;
        }

        /// <summary>
        /// The pool's coin takes precedence, and the miner is used only when the pool has no coin
        /// or its algorithm is unmapped. For example, a pool coin on X13 yields "x13", while a pool
        /// with no coin and a Scrypt miner yields "scrypt". If neither is mapped the result is
        /// empty. singlePool itself must not be null, since its Coin is read at once.
        /// </summary>
        public string GetEffectiveKernelAlgorithm(SinglePool singlePool, ManagedMiner miner = null)
        {
            var alg = String.Empty;
            if (singlePool.Coin != null)
            {
                alg = GetEffectiveKernelAlgorithmBase(singlePool.Coin.Algorithm);
            }
            if (String.IsNullOrEmpty(alg) && miner != null)
            {
                alg = GetEffectiveKernelAlgorithmBase(miner.GetAlgorithm());
            }

            return alg;
        }

        public override string AddCommandArguments(ManagedMiner miner)
        {
            return String.Empty;
        }

        /// <summary>
        /// Four API commands are queried for reports, in this order, and a new list is built on
        /// each call.
        /// </summary>
        public override List<string> GetApiReportCommandList()
        {
            return new List<string>{"summary", "threads", "pools", "watchdog"};
        }
    }
}
