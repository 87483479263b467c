/*
 * Holds downloaded coin calculation tuning data. CoinCalcOverride records that a coin should be
 * calculated under a different algorithm, changing FromAlgorithm to Algorithm. CoinCalcOverview
 * inherits an integer Version, so it can go through a versioned loader that keeps only newer data.
 * Its tables map string keys to double factors, one set keyed by algorithm, one by algorithm
 * wildcard and one by coin. Special adjustment tables nest a further list of factor dictionaries
 * under each key. No field has an initializer, so every table is null until it is assigned.
 */
using System.Collections.Generic;



namespace CaldeRia.Infrastructure.Mining.SystemOverview
{
    /// <summary>
    /// One remapping entry: Coin selects the coin, FromAlgorithm is the algorithm it would
    /// otherwise use, and Algorithm is the one to use instead.
    /// </summary>
    public class CoinCalcOverride
    {
        private string coin;
        private string fromAlgorithm; 
        private string algorithm;

        public CoinCalcOverride()
        {
        }

        public string Coin { get { return this.coin; } set { this.coin = value; } }

        public string FromAlgorithm { get { return this.fromAlgorithm; } set { this.fromAlgorithm = value; } }

        public string Algorithm { get { return this.algorithm; } set { this.algorithm = value; } }


    }

    public class CoinCalcOverview : SystemVersionBase
    {
        /// <summary>
        /// Each table is a list of dictionaries, so one key can appear in several entries; how
        /// duplicates are resolved is up to the reader.
        /// </summary>
        private List<Dictionary<string, double>> algorithmExpFactor;
        private List<Dictionary<string, double>> algorithmExpFactorWildcard;
        private List<Dictionary<string, double>> coinExpFactor;

        /// <summary>
        /// Two levels of nesting: an outer key, such as an algorithm or a coin, maps to its own
        /// list of named double values.
        /// </summary>
        private List<Dictionary<string, List<Dictionary<string, double>>>> specialAdjustments;
        private List<Dictionary<string, List<Dictionary<string, double>>>> coinSpecialAdjustments;

        /// <summary>
        /// Null when the data holds no overrides, so readers must check before they iterate.
        /// </summary>
        private List<CoinCalcOverride> algorithmOverride;

        public CoinCalcOverview()
        {
        }

        public List<Dictionary<string, double>> AlgorithmExpFactor { get { return this.algorithmExpFactor; } set { this.algorithmExpFactor = value; } }

        public List<Dictionary<string, double>> AlgorithmExpFactorWildcard { get { return this.algorithmExpFactorWildcard; } set { this.algorithmExpFactorWildcard = value; } }

        public List<Dictionary<string, double>> CoinExpFactor { get { return this.coinExpFactor; } set { this.coinExpFactor = value; } }

        public List<Dictionary<string, List<Dictionary<string, double>>>> SpecialAdjustments { get { return this.specialAdjustments; } set { this.specialAdjustments = value; } }

        public List<Dictionary<string, List<Dictionary<string, double>>>> CoinSpecialAdjustments { get { return this.coinSpecialAdjustments; } set { this.coinSpecialAdjustments = value; } }

        public List<CoinCalcOverride> AlgorithmOverride { get { return this.algorithmOverride; } set { this.algorithmOverride = value; } }
    }
}
