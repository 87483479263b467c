using CaldeRia.App.Shared.Intelligence.History;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.Status;
using GARVARO.Infrastructure;

namespace CaldeRia.App.Shared.Mining
{
    /// <summary>
    /// A miner's mining figures from the history snapshot taken secondsAgo back (0 is the latest).
    /// A miner with no snapshot gives 0.
    /// </summary>
    public static class MiningStats
    {
        private static MinerStatusHistory GetStatus(MinerBase miner, int secondsAgo)
        {
            return ObjectContainer.Get<IHistoryManager>().GetSnapshotForMiner(miner.ID, secondsAgo)?.MinerStatus;
        }

        public static double GetKHash5s(MinerBase miner, int secondsAgo)
        {
            return GetStatus(miner, secondsAgo)?.KHash5s ?? 0;
        }

        public static double GetKHashAvg(MinerBase miner, int secondsAgo)
        {
            return GetStatus(miner, secondsAgo)?.KHashAvg ?? 0;
        }

        public static double GetSecondKHash(MinerBase miner, int secondsAgo)
        {
            return GetStatus(miner, secondsAgo)?.SecondKHash5s ?? 0;
        }

        public static double GetAccepted(MinerBase miner, int secondsAgo)
        {
            return GetStatus(miner, secondsAgo)?.Accepted ?? 0;
        }

        public static double GetRejected(MinerBase miner, int secondsAgo)
        {
            return GetStatus(miner, secondsAgo)?.Rejected ?? 0;
        }

        public static double GetHwError(MinerBase miner, int secondsAgo)
        {
            return GetStatus(miner, secondsAgo)?.HwErrors ?? 0;
        }

        // Percentages of all shares; e.g. 95 accepted and 5 rejected give 95 and 5.
        public static double GetAcceptedPercent(MinerBase miner, int secondsAgo)
        {
            MinerStatusHistory status = GetStatus(miner, secondsAgo);
            return Percent(status?.Accepted ?? 0, status == null ? 0 : status.Accepted + status.Rejected);
        }

        public static double GetRejectedPercent(MinerBase miner, int secondsAgo)
        {
            MinerStatusHistory status = GetStatus(miner, secondsAgo);
            return Percent(status?.Rejected ?? 0, status == null ? 0 : status.Accepted + status.Rejected);
        }

        public static double GetHwErrorPercent(MinerBase miner, int secondsAgo)
        {
            MinerStatusHistory status = GetStatus(miner, secondsAgo);
            return Percent(status?.HwErrors ?? 0, status == null ? 0 : status.Accepted + status.HwErrors);
        }

        private static double Percent(double part, double total)
        {
            return total > 0 ? part * 100 / total : 0;
        }
    }
}
