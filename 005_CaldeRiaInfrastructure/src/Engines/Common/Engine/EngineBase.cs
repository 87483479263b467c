using System.Collections.Generic;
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

        /// <summary>
        /// The API commands whose answers make the miner's debug report: those the cgminer-style
        /// API is read with.
        /// </summary>
        public virtual List<string> GetApiReportCommandList()
        {
            return new List<string> { "summary", "devs", "pools" };
        }
    }
}
