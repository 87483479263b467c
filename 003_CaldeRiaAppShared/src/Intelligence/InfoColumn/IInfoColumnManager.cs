/*
 * Contract producing the info column display text for a miner.
 */
using CaldeRia.Infrastructure.Contracts.Miner;

namespace CaldeRia.App.Shared.Intelligence.InfoColumn
{
    public interface IInfoColumnManager
    {
        string GetDisplay(MinerBase miner);
    }
}
