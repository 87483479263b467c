using System.Collections.Generic;
using Newtonsoft.Json;

namespace CaldeRia.Infrastructure.Mining.PoolRepo
{
    /// <summary>
    /// A pool provider of the repository: its regions, its coins and how a pool login is made from
    /// the user's worker name and wallet.
    /// </summary>
    public class RepoProvider
    {
        /// <summary>
        /// Placeholders of WorkerExpr and WalletExpr.
        /// </summary>
        public const string PatternWorker = "[WORKER]";
        public const string PatternWallet = "[WALLET]";

        public string DisplayName { get; set; }

        /// <summary>
        /// With no algorithm-specific coin in the coin store, a coin of this provider is taken as
        /// the generic coin of its algorithm.
        /// </summary>
        public bool IncludeAllCoins { get; set; }

        public List<RepoRegion> AllRegions { get; set; } = new List<RepoRegion>();

        public List<RepoCoin> Pools { get; set; } = new List<RepoCoin>();

        /// <summary>
        /// The worker name the pool takes, e.g. "[WALLET].[WORKER]"; none means the user's worker
        /// name. A coin's own expression wins.
        /// </summary>
        public string WorkerExpr { get; set; }

        /// <summary>
        /// The wallet stored with the pool; none means the wallet the user gave. A coin's own
        /// expression wins.
        /// </summary>
        public string WalletExpr { get; set; }

        [JsonIgnore]
        public bool HasRegions => AllRegions != null && AllRegions.Count > 0;

        public string GetEffectiveWorker(RepoCoin coin, string userWorkerName, string userWallet)
        {
            return Expand(coin?.WorkerExpr ?? WorkerExpr ?? PatternWorker, userWorkerName, userWallet);
        }

        public string GetEffectiveWallet(RepoCoin coin, string userWorkerName, string userWallet)
        {
            return Expand(coin?.WalletExpr ?? WalletExpr ?? PatternWallet, userWorkerName, userWallet);
        }

        private static string Expand(string expression, string userWorkerName, string userWallet)
        {
            return expression.Replace(PatternWorker, userWorkerName ?? string.Empty).Replace(PatternWallet, userWallet ?? string.Empty);
        }
    }
}
