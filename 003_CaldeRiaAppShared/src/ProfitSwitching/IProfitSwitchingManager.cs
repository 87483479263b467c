/*
 * Declares profit switching control: the last decisions for a miner, ignoring a pool URL for a
 * number of minutes, forced restarts, processing and starting one miner, resetting pool failures,
 * and checking all miners.
 */
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.Pool;
using System.Collections.Generic;

namespace CaldeRia.App.Shared.ProfitSwitching
{
    public interface IProfitSwitchingManager 
    {
        List<ProfitHistory> GetLastDecision(int minerId);
        List<ProfitHistory> GetLastDecisionExternal(int minerId);
        void IgnorePoolUrl(ManagedMiner miner, string url, int minutes);
        void ProcessMinersForceRestart(List<ManagedMiner> minerList);
        void ProcessSingleMinerAndStart(ManagedMiner miner, bool isRestart);
        void ResetPoolFailures(ManagedMiner miner);
        void Run();
        void TriggerSwitchingCheckAll();
    }
}
