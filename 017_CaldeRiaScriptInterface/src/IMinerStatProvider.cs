/*
 * Declares statistics reads for a miner. Accepted shares, percentages, hashrates and network
 * difficulty come back as doubles, while the raw Summary, Pools, Devices, Config and Notify
 * results come back as untyped objects.
 */
using CaldeRia.Infrastructure.Contracts.Miner;

namespace CaldeRia.ScriptInterface
{
    public interface IMinerStatProvider
    {
        /// <summary>
        /// secondsAgo defaults to 0; GetNetworkDiff is the only numeric read without it.
        /// </summary>
        double GetAccepted(IMinerBase miner, int secondsAgo = 0);

        double GetAcceptedPercent(IMinerBase miner, int secondsAgo = 0);

        double GetHwErrorPercent(IMinerBase miner, int secondsAgo = 0);

        double GetKHash5s(IMinerBase miner, int secondsAgo = 0);

        double GetKHashAvg(IMinerBase miner, int secondsAgo = 0);

        double GetNetworkDiff(IMinerBase miner);

        double GetRejectedPercent(IMinerBase miner, int secondsAgo = 0);

        object Summary(IMinerBase miner);

        object Pools(IMinerBase miner);

        object Devices(IMinerBase miner);

        object Config(IMinerBase miner);

        object Notify(IMinerBase miner);
    }
}
