/*
 * Merges per-coin graph series into combined totals, one per graph type and coin, and rescales
 * each total for display. Callers call Add once per source series; each call either starts a
 * series under its key or adds the scaled values into the one already stored. GetCombined and
 * GetHashrateForCoin then read the stored series. Both divide the values by a display factor taken
 * from the largest value. The resolution is shared by all series and holds whatever the most
 * recent Add passed in.
 */
using System.Collections.Generic;
using System.Linq;
using CaldeRia.Infrastructure.Shared;

namespace CaldeRia.App.Shared.Intelligence.History
{
    public class GraphMerge
    {
        /// <summary>
        /// One accumulated series for a graph type and coin, whose value list is changed in place
        /// by later Add calls.
        /// </summary>
        private class MergeSeries
        {
            public GraphType GetGraphType()
            {
                return GraphType;
            }

            public void SetGraphType(GraphType value)
            {
                GraphType = value;
            }

            public string GetCoinName()
            {
                return CoinName;
            }

            public void SetCoinName(string value)
            {
                CoinName = value;
            }

            public List<double> GetValues()
            {
                return Values;
            }

            public void SetValues(List<double> value)
            {
                Values = value;
            }

            private GraphType GraphType { get; set; }
            private string CoinName { get; set; }
            private List<double> Values { get; set; } = new List<double>();

            public MergeSeries(GraphType graphType, string coin, List<double> list)
            {
                SetGraphType(graphType);
                SetCoinName(coin);
                SetValues(list);
            }
        }

        /// <summary>
        /// Not kept per series: every Add overwrites it, so all returned MergeData report the
        /// resolution from the last Add.
        /// </summary>
        private int resolutionSeconds;
        /// <summary>
        /// Keyed by GetKey, so each graph type and coin pair maps to exactly one accumulated
        /// series.
        /// </summary>
        private Dictionary<string, MergeSeries> series = new Dictionary<string, MergeSeries>();

        public void Add(GraphType graphType, string coin, int resolutionSeconds, double valueFactor, List<double> list)
        {
            this.resolutionSeconds = resolutionSeconds;
            if (list == null)
            {
                list = new List<double>();
            }
            else
            {
                // Works on a copy, so scaling a new series does not change the caller's list.
                list = new List<double>(list);
            }

            if (series.TryGetValue(GetKey(graphType, coin), out var existing))
            {
                var existingValues = existing.GetValues();

                // An incoming list shorter than the stored series is dropped entirely; nothing
                // from it is merged.
                if (list.Count >= existingValues.Count)
                {
                    for (int i = 0; i < list.Count; i++)
                    {
                        // Pads with 0 so a longer incoming list can extend the stored series.
                        if (existingValues.Count <= i)
                        {
                            existingValues.Add(0);
                        }

                        // A value of -1 marks a missing sample and is skipped. Example with
                        // valueFactor 10: stored [2, -1] plus incoming [1, 3, 5] gives [12, 30,
                        // 50]. Index 1 is replaced rather than added to, and index 2 is padded
                        // with 0 first.
                        if (list[i] != -1)
                        {
                            if (existingValues[i] != -1)
                            {
                                existingValues[i] += (list[i] * valueFactor);
                            }
                            else
                            {
                                existingValues[i] = (list[i] * valueFactor);
                            }
                        }
                    }
                }
            }
            else
            {
                // In a new series, -1 markers are kept as they are and only real samples are
                // scaled.
                for (int i = 0; i < list.Count; i++)
                {
                    if (list[i] == -1)
                    {
                        continue;
                    }

                    list[i] *= valueFactor;
                }

                var newItem = new MergeSeries(graphType, coin, list);
                series.Add(GetKey(graphType, coin), newItem);
            }
        }

        /// <summary>
        /// Builds one MergeData per stored series, in dictionary order. Each returned list is new,
        /// so callers can change it without affecting the stored totals.
        /// </summary>
        public List<MergeData> GetCombined()
        {
            var retList = new List<MergeData>();

            foreach (var item in series.Values.ToList())
            {
                var mergeData = new MergeData();
                mergeData.GraphType = item.GetGraphType();
                mergeData.ResolutionSeconds = resolutionSeconds;

                bool isCurrency = item.GetGraphType() == GraphType.RevenueCurrency || item.GetGraphType() == GraphType.ProfitCurrency;

                mergeData.HighestValue = item.GetValues().Count > 0 ? item.GetValues().Max() : 0;
                // Currency graphs keep factor 1. Other types get a factor from
                // MinerGraph.GetMetricFactor based on the series maximum, and every value is
                // divided by it.
                mergeData.ValueFactor = isCurrency
                    ? 1
                    : MinerGraph.GetMetricFactor(mergeData.HighestValue);
                mergeData.Values = item.GetValues().Select(value => value / mergeData.ValueFactor).ToList();
                retList.Add(mergeData);
            }

            return retList;
        }

        /// <summary>
        /// If no hashrate series exists for the coin, returns a default MergeData whose Values is
        /// null.
        /// </summary>
        public MergeData GetHashrateForCoin(string coinShortName)
        {
            MergeData mergeData = new MergeData();
            if (series.TryGetValue(GetKey(GraphType.Hashrate, coinShortName), out var existing))
            {
                mergeData.GraphType = existing.GetGraphType();
                mergeData.ResolutionSeconds = resolutionSeconds;

                bool isCurrency = existing.GetGraphType() == GraphType.RevenueCurrency || existing.GetGraphType() == GraphType.ProfitCurrency;

                mergeData.HighestValue = existing.GetValues().Count > 0 ? existing.GetValues().Max() : 0;
                mergeData.ValueFactor = isCurrency
                    ? 1
                    : MinerGraph.GetMetricFactor(mergeData.HighestValue);
                mergeData.Values = existing.GetValues().Select(value => value / mergeData.ValueFactor).ToList();
            }

            return mergeData;
        }

        /// <summary>
        /// A null coin maps to the same key as an empty coin name.
        /// </summary>
        private string GetKey(GraphType graphType, string coin) => $"{graphType}{coin ?? string.Empty}";

        public class MergeData
        {
            public GraphType GraphType { get; set; }
            public double HighestValue { get; set; }
            public double ValueFactor { get; set; }
            public List<double> Values { get; set; }
            public int ResolutionSeconds { get; set; }
        }
    }
}
