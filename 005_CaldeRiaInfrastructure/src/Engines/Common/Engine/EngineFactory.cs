using System;
using CaldeRia.Infrastructure.Entities.Engines;
using GARVARO.Infrastructure;

namespace CaldeRia.Infrastructure.Engines.Common.Engine
{
    /// <summary>
    /// Creates the engine of a mining software from the software definitions, and answers what
    /// depends on the engine type alone.
    /// </summary>
    public static class EngineFactory
    {
        /// <summary>
        /// Null when the software definitions do not know the engine type.
        /// </summary>
        public static EngineBase Create(string engineType)
        {
            if (Singleton<EngineInfoFactory>.Instance.EngineInfoManager.GetEngineDefinition(engineType) == null)
            {
                return null;
            }
            return new DefinedEngine();
        }

        /// <summary>
        /// Claymore miners keep their process running when mining fails; only their API tells.
        /// </summary>
        public static bool IsClaymore(string engineType)
        {
            return engineType != null && engineType.StartsWith("Claymore", StringComparison.OrdinalIgnoreCase);
        }
    }

    /// <summary>
    /// An engine as its software definition describes it, with no features of its own.
    /// </summary>
    public class DefinedEngine : EngineBase
    {
    }
}
