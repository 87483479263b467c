using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.Status;
using CaldeRia.Service.Core.Settings;
using GARVARO.Infrastructure;
using GARVARO.Infrastructure.Utils;

/// <summary>
/// Status of a miner software that has no API of its own: whether its process runs, and for how
/// long.
/// </summary>
internal sealed class GenericMinerProcessor
{
    public void ReadGeneric(MinerBase miner, ref StatusUpdate status)
    {
        var activeMiner = PersistentConfig<ServiceData>.Data.ActiveMinerStore.GetByMinerId(miner.ID);
        if (activeMiner != null && activeMiner.PID != 0 && ProcessHelper.SafeGetProcessByPid(activeMiner.PID) != null)
        {
            status.MinerStatus = new MinerStatus { SecondsSinceStart = PersistentConfig<ServiceData>.Data.ActiveMinerStore.GetSecondsSinceStart(miner.ID) };
            miner.SetControlApiState(MinerApiState.Connected);
        }
        else
        {
            miner.SetControlApiState(MinerApiState.Disconnected, "Process not running");
        }
    }
}
