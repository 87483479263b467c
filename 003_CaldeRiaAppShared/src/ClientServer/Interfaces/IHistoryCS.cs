/*
 * History queries: recent HistoryItem entries by miner id and minutes, long-term StatsEntry series
 * for one or many miners at a given resolution in seconds, cleanup of miner data, and the total
 * data size as a long.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using CaldeRia.App.Shared.Intelligence.History;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.ResourceAccess.Data.Statistics;

namespace CaldeRia.App.Shared.ClientServer.Interfaces
{
    public interface IHistoryCS
    {
        Task<List<HistoryItem>> GetHistoryForMiner(int minerId, int lastMinutes);

        Task<List<StatsEntry>> GetLongTermHistory(List<MinerBase> minerList, int minutes, int resolutionSeconds);
        Task<List<StatsEntry>> GetLongTermHistory(MinerBase miner, int minutes, int resolutionSeconds);

        /// <summary>
        /// keepDays defaults to 0 when omitted. The method returns void, so callers get no
        /// completion or result to await.
        /// </summary>
        void CleanupMiners(List<MinerBase> miners, int keepDays = 0);
        Task<long> GetDataSize();
    }
}
