namespace CaldeRia.Infrastructure.Engines.Common.Engine
{
    /// <summary>
    /// How a miner's engine is started: a normal run (Prepare), a profit-switch run that waits
    /// for its coin (Pending), or a benchmark, diagnostics or help session.
    /// </summary>
    public enum EngineStartMode
    {
        Prepare = 0,
        Pending = 1,
        Benchmark = 2,
        Diagnostics = 3,
        Help = 4
    }
}
