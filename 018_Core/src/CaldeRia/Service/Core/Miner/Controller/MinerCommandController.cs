using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.Status;
using CaldeRia.Service.Core.Components;

namespace CaldeRia.Service.Core.Miner.Controller
{
    /// <summary>
    /// Tells the manager of a miner's changed control state and of its new status.
    /// </summary>
    public class MinerCommandController
    {
        public void TriggerControlStateChanged(MinerBase miner)
        {
            CoreContext.Instance.MinerServiceCallback.ControlStateChanged(miner.ID, miner.ControlState);
        }

        public void TriggerUpdatedStatus(StatusUpdate statusUpdate)
        {
            CoreContext.Instance.MinerServiceCallback.UpdatedStatus(statusUpdate);
        }
    }
}
