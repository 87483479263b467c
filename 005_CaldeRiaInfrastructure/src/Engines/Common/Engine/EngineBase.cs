using CaldeRia.Infrastructure.Contracts.Miner;

namespace CaldeRia.Infrastructure.Engines.Common.Engine
{
    /// <summary>
    /// One mining software as the program runs it. Each engine type derives from this class and
    /// sets the features it has; the setup hands it the miner's engine settings.
    /// </summary>
    public abstract class EngineBase
    {
        /// <summary>
        /// The miner's settings for this engine (type, path, download, custom executable).
        /// </summary>
        public MinerEngineSettings EngineSettings { get; set; }

        public MinerBaseFeature Features { get; protected set; }
    }
}
