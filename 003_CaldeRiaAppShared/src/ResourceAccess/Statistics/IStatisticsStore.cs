using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Entities.Data;

namespace CaldeRia.ResourceAccess.Data.Statistics
{
    /// <summary>
    /// The stored mining samples of the miners, read back in time slots.
    /// </summary>
    public interface IStatisticsStore
    {
        void InitializeStore(int resolutionSeconds);
        Task ReInitializeStoreAsync(TimestampHelper timestampHelper, List<int> minerIds);
        void ContinueMerge(List<int> minerIds);
        TimestampHelper GetTimestampHelper();
        void Add(int minerId, InputStatsSample sample);
        void AddDone();
        void SetAutoClean(int saveDays);
        void PrepareShutdown();
        Task<Dictionary<int, List<StatsEntry>>> GetIntervalAsync(HashSet<int> minerIds, GenerateOptions options, int mode);
        Task<SortedDictionary<int, List<StatsEntry>>> GetMergedAsync(List<MinerBase> miners, int periodStartMinutes, int periodEndMinutes, int bucketSeconds, ExportFieldType field, int offset);
        StatsHistoryEntry GetStatsHistory(HashSet<int> minerIds, DateTime fromUtc, DateTime toUtc);
        Task<StatsHistoryEntry> GetStatsHistoryAsync(HashSet<int> minerIds, DateTime fromUtc, DateTime toUtc);
        void CleanupByMinerId(int minerId, int keepDays);
        long GetDataSize();
    }
}
