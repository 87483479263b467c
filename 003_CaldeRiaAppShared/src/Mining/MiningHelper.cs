using CaldeRia.Infrastructure.Contracts.Miner;

namespace CaldeRia.App.Shared.Mining
{
    public static class MiningHelper
    {
        /// <summary>
        /// True when the miner's last status reports mining two algorithms at once.
        /// </summary>
        public static bool IsDisplayDualMining(MinerBase miner)
        {
            return miner?.StatusUpdate?.MinerStatus?.IsDualMining == true;
        }
    }
}
