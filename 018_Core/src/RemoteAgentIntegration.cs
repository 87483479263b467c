using CaldeRia.Infrastructure.Contracts.Commands;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Service.Core.Components;
using GARVARO.Infrastructure;
using System;
using System.Linq;

/// <summary>
/// Acts on every miner of type CryptoCurrency and ignores all other types.
/// </summary>
internal sealed class RemoteAgentIntegration : IRemoteAgentIntegration
{
    public bool IsMining()
    {
        var minerList = CoreContext.Instance.MinerController.GetAllMiners();
        // True if at least one crypto miner is in a started state.
        return minerList.Where(a => a.Type == MinerType.CryptoCurrency).Where(a => a.IsStartedState).Count() > 0;
    }

    public void StartMining()
    {
        var minerList = CoreContext.Instance.MinerController.GetAllMiners();
        foreach (var miner in minerList.Where(a => a.Type == MinerType.CryptoCurrency))
        {
            // Queues one start command per miner on the controller. Miners are not started before
            // this method returns.
            CoreContext.Instance.MinerController.AddCommand(new MinerCommand(MinerCommandType.StartMiner, miner));
        }
    }

    public void StopMining()
    {
        var minerList = CoreContext.Instance.MinerController.GetAllMiners();
        foreach (var miner in minerList.Where(a => a.Type == MinerType.CryptoCurrency))
        {
            // Queues one stop command per miner, including miners that are already stopped.
            CoreContext.Instance.MinerController.AddCommand(new MinerCommand(MinerCommandType.StopMiner, miner));
        }
    }
}
