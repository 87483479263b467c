namespace CaldeRia.Infrastructure.Engines.SoftwareDefs
{
    /// <summary>
    /// The desktop's view of the mining software definitions.
    /// </summary>
    public interface IAppSoftwareDefinitionManager
    {
        /// <summary>
        /// True when the engine is a generic one that only speaks a miner API, with no software
        /// of its own to start.
        /// </summary>
        bool IsGenericForApi(string engineType);
    }
}
