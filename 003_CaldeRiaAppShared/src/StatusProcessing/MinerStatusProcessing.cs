using System;
using CaldeRia.App.Shared.Application.License;
using CaldeRia.App.Shared.Mining;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.Status;
using GARVARO.Infrastructure;

namespace CaldeRia.App.Shared.StatusProcessing
{
    /// <summary>
    /// Applies the statuses and control states the hosts send to the miners as they come, so none
    /// waits in a queue; an external miner's status is also counted by the licence manager, which
    /// disables the miners over the edition's limit.
    /// </summary>
    public class MinerStatusProcessing : IMinerStatusProcessing
    {
        public event EventHandler<int> ControlStateUpdated;
        public event EventHandler<int> StatusUpdated;

        public int GetCommandQueueSize()
        {
            return 0;
        }

        public void UpdateControlState(MinerBase miner, MinerControlState controlState)
        {
            miner.ControlState = controlState;
            ControlStateUpdated?.Invoke(this, miner.ID);
        }

        public void UpdateStatus(int minerId, StatusUpdate status)
        {
            var miner = ObjectContainer.Get<IMinerCollection>()?.GetById(minerId);
            if (miner == null)
            {
                return;
            }
            miner.StatusUpdate = status;
            miner.LastStatusUpdateUtc = DateTime.UtcNow;
            if (miner is ExternalMiner external)
            {
                ObjectContainer.Get<ILicenseManager>()?.ProcessExternalMinerStatus(external, status);
            }
            StatusUpdated?.Invoke(this, minerId);
        }
    }
}
