namespace CaldeRia.Infrastructure.Contracts.Commands
{
    /// <summary>
    /// Base of the commands sent to miners: the single miner commands (MinerCommand and its
    /// subclasses) and the batch commands (BatchMinerCommand).
    /// </summary>
    public abstract class CommandBase
    {
    }
}
