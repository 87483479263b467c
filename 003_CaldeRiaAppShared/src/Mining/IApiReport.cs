/*
 * Contract for a miner API report, either opened directly or returned as a string.
 */
using CaldeRia.Infrastructure.Contracts.Miner;

namespace CaldeRia.App.Shared.Mining
{
    public interface IApiReport
    {
        void GenerateAndOpen(MinerBase miner);
        string GetReportBlocked(MinerBase miner);
    }
}
