using System;
using System.Collections.Generic;
using System.Linq;

namespace CaldeRia.Infrastructure.Components.Currency
{
    /// <summary>
    /// A list of algorithm names, compared without case, stored as one comma separated string.
    /// As a filter, an empty list or "*" lets every algorithm pass.
    /// </summary>
    public class AlgorithmList : List<string>
    {
        public const char Separator = ',';
        public const string Wildcard = "*";

        public AlgorithmList()
        {
        }

        public AlgorithmList(IEnumerable<string> algorithms)
        {
            if (algorithms != null)
                AddRange(algorithms.Where(a => !string.IsNullOrWhiteSpace(a)).Select(a => a.Trim()));
        }

        public AlgorithmList(string singleString)
            : this(singleString?.Split(new[] { Separator }, StringSplitOptions.RemoveEmptyEntries))
        {
        }

        public string ToSingleString()
        {
            return string.Join(Separator.ToString(), this);
        }

        public AlgorithmList Clone()
        {
            return new AlgorithmList(this);
        }

        public bool HasItem(string algorithm)
        {
            return algorithm != null && Exists(a => a.Equals(algorithm, StringComparison.OrdinalIgnoreCase));
        }

        public void RemoveItem(string algorithm)
        {
            RemoveAll(a => a.Equals(algorithm, StringComparison.OrdinalIgnoreCase));
        }

        public bool IsWildcardFilter()
        {
            return Count == 0 || HasItem(Wildcard);
        }

        /// <summary>
        /// True when any algorithm of algorithms (a single name or a comma separated list) is in
        /// the filter. An empty algorithms text passes only when emptyPasses is set.
        /// </summary>
        public static bool PassAlgorithmFilter(string algorithms, AlgorithmList filter, bool emptyPasses)
        {
            if (filter == null || filter.IsWildcardFilter())
                return true;

            AlgorithmList list = new AlgorithmList(algorithms);
            if (list.Count == 0)
                return emptyPasses;

            return list.IsWildcardFilter() || list.Exists(filter.HasItem);
        }
    }
}
