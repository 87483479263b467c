/*
 * Holds one benchmark candidate as plain mutable state: the engine type, its AlgorithmSettings,
 * and flags that callers read and write to mark how the entry is shown and whether it can be
 * benchmarked. Nothing is validated or derived except the algorithm name, which is read through
 * from the settings.
 */
using CaldeRia.Infrastructure.Contracts.Settings;

namespace CaldeRia.App.Shared.Benchmark
{
    /// <summary>
    /// An entry for a benchmark
    /// </summary>
    public class BenchmarkEntry
    {
        /// <summary>
        /// Backing fields for the properties below; the setters store values unchanged, so each
        /// property and its field never differ.
        /// </summary>
        string engineType;
        AlgorithmSettings algorithmSettings;
        bool dualOnly;
        bool canShow;
        bool isMissingPool;
        bool isNotBenchmarkable;
        bool algorithmDisabled;

        /// <summary>
        /// Only CanShow is forced to true here; IsMissingPool, IsNotBenchmarkable and
        /// AlgorithmDisabled start false by default, and settings is stored without a null check.
        /// </summary>
        public BenchmarkEntry(string engineType, AlgorithmSettings settings, bool dualOnly)
        {
            EngineType = engineType;
            AlgorithmSettings = settings;
            DualOnly = dualOnly;
            CanShow = true;
        }

        /// <summary>
        /// Engine type
        /// </summary>
        public string EngineType
        {
            get
            {
                return engineType;
            }
            set
            {
                engineType = value;
            }
        }

        /// <summary>
        /// Holds the reference passed in; GetAlgorithm reads through it on each call, so replacing
        /// it changes the reported algorithm.
        /// </summary>
        public AlgorithmSettings AlgorithmSettings
        {
            get
            {
                return algorithmSettings;
            }
            set
            {
                algorithmSettings = value;
            }
        }

        /// <summary>
        /// Is it to be dual mined only?
        /// </summary>
        public bool DualOnly
        {
            get
            {
                return dualOnly;
            }
            set
            {
                dualOnly = value;
            }
        }

        /// <summary>
        /// Is the benchmark entry shown?
        /// </summary>
        public bool CanShow
        {
            get
            {
                return canShow;
            }
            set
            {
                canShow = value;
            }
        }

        /// <summary>
        /// Is the benchmark entry missing a pool?
        /// </summary>
        public bool IsMissingPool
        {
            get
            {
                return isMissingPool;
            }
            set
            {
                isMissingPool = value;
            }
        }

        /// <summary>
        /// Is the benchmark entry impossible to benchmark?
        /// </summary>
        public bool IsNotBenchmarkable
        {
            get
            {
                return isNotBenchmarkable;
            }
            set
            {
                isNotBenchmarkable = value;
            }
        }

        public bool AlgorithmDisabled
        {
            get
            {
                return algorithmDisabled;
            }
            set
            {
                algorithmDisabled = value;
            }
        }

        /// <summary>
        /// Reads Algorithm from the current AlgorithmSettings each time, so AlgorithmSettings must
        /// be non-null; with null settings this call throws NullReferenceException.
        /// </summary>
        public string GetAlgorithm()
        {
            return AlgorithmSettings.Algorithm;
        }
    }
}
