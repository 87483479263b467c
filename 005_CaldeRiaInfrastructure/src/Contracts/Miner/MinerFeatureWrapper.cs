using CaldeRia.Infrastructure.Contracts.Commands;

namespace CaldeRia.Infrastructure.Contracts.Miner
{
    /// <summary>
    /// The set of miner commands a miner offers in its current state, as returned by the
    /// GetEnabledFeatures, GetVisibleFeatures and GetMultiFeatures calls.
    /// </summary>
    public class MinerFeatureWrapper
    {
        public MinerFeatureWrapper(MinerCommandType feature)
        {
            Feature = feature;
        }

        public MinerCommandType Feature { get; }
    }
}
