using System;
using System.Collections.Generic;
using System.Linq;
using CaldeRia.Infrastructure.Contracts.Miner;

namespace CaldeRia.ResourceAccess.Data.Statistics
{
    /// <summary>
    /// Folds the samples of each miner into slots of ResolutionSeconds between FromTimeUtc and
    /// ToTimeUtc: averages of hashrate, power, revenue and profit, the highest temperature, and the
    /// share of samples up as uptime. Slots without samples hold no entry for that miner.
    /// </summary>
    public class MergeGenerator
    {
        public SortedDictionary<int, List<StatsEntry>> CreateMerge(List<MinerBase> minerList, Dictionary<int, List<StatsEntry>> minerDic, GenerateOptions options)
        {
            var helper = options.TimestampHelper ?? new TimestampHelper(60);
            int resolution = Math.Max(options.ResolutionSeconds, 1);
            int from = helper.ToTimestamp(options.FromTimeUtc);
            int to = helper.ToTimestamp(options.ToTimeUtc);
            from -= from % resolution;

            var result = new SortedDictionary<int, List<StatsEntry>>();
            for (int slot = from; slot < to; slot += resolution)
            {
                result[slot] = new List<StatsEntry>();
            }

            foreach (var miner in minerList)
            {
                if (!minerDic.TryGetValue(miner.ID, out var samples))
                {
                    continue;
                }

                foreach (var group in samples.Where(d => d.Timestamp >= from && d.Timestamp < to).GroupBy(d => d.Timestamp - ((d.Timestamp - from) % resolution)))
                {
                    var list = group.ToList();
                    result[group.Key].Add(new StatsEntry
                    {
                        Timestamp = group.Key,
                        MinerId = miner.ID,
                        Hashrate = list.Average(d => d.Hashrate),
                        Temperature = list.Max(d => d.Temperature),
                        ExtraTemp = list.Max(d => d.ExtraTemp),
                        Revenue = list.Average(d => d.Revenue),
                        Profit = list.Average(d => d.Profit),
                        Power = (int)Math.Round(list.Average(d => d.Power)),
                        Uptime = list.Average(d => d.Uptime)
                    });
                }
            }

            return result;
        }
    }
}
