using CaldeRia.App.Shared.Mining;
using CaldeRia.Infrastructure.Components.Currency;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.ScriptInterface;
using GARVARO.Infrastructure;

namespace CaldeRia.App.Shared.Intelligence.Scripting.Providers
{
    /// <summary>
    /// A miner's figures from the history snapshot taken secondsAgo back, and its last status as the
    /// miner's API gave it.
    /// </summary>
    public class MinerStatProvider : IMinerStatProvider
    {
        public double GetAccepted(IMinerBase miner, int secondsAgo = 0)
        {
            return MiningStats.GetAccepted((MinerBase)miner, secondsAgo);
        }

        public double GetAcceptedPercent(IMinerBase miner, int secondsAgo = 0)
        {
            return MiningStats.GetAcceptedPercent((MinerBase)miner, secondsAgo);
        }

        public double GetRejected(IMinerBase miner, int secondsAgo = 0)
        {
            return MiningStats.GetRejected((MinerBase)miner, secondsAgo);
        }

        public double GetHwErrorPercent(IMinerBase miner, int secondsAgo = 0)
        {
            return MiningStats.GetHwErrorPercent((MinerBase)miner, secondsAgo);
        }

        public double GetKHash5s(IMinerBase miner, int secondsAgo = 0)
        {
            return MiningStats.GetKHash5s((MinerBase)miner, secondsAgo);
        }

        public double GetKHashAvg(IMinerBase miner, int secondsAgo = 0)
        {
            return MiningStats.GetKHashAvg((MinerBase)miner, secondsAgo);
        }

        /// <summary> The network difficulty of the coin the miner mines, from the coin stats; 0 without them. </summary>
        public double GetNetworkDiff(IMinerBase miner)
        {
            CoinBase coin = ((MinerBase)miner).GetCurrentCoinIdentifier();
            return coin == null ? 0 : ObjectContainer.Get<ICoinStore>().GetStats(coin)?.Difficulty ?? 0;
        }

        public double GetRejectedPercent(IMinerBase miner, int secondsAgo = 0)
        {
            return MiningStats.GetRejectedPercent((MinerBase)miner, secondsAgo);
        }

        public object Summary(IMinerBase miner)
        {
            return ((MinerBase)miner).StatusUpdate?.MinerStatus;
        }

        public object Pools(IMinerBase miner)
        {
            return ((MinerBase)miner).StatusUpdate?.PoolStatusList;
        }

        public object Devices(IMinerBase miner)
        {
            return ((MinerBase)miner).StatusUpdate?.DeviceStatusList;
        }

        public object Config(IMinerBase miner)
        {
            return ((MinerBase)miner).StatusUpdate?.ConfigStatus;
        }

        public object Notify(IMinerBase miner)
        {
            return ((MinerBase)miner).StatusUpdate?.NotifyStatusRaw;
        }
    }
}
