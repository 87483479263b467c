/*
 * Takes status and control state updates for miners and reports the command queue size, alongside
 * the StatusUpdated and ControlStateUpdated events with int payloads.
 */
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.Status;
using System;

namespace CaldeRia.App.Shared.StatusProcessing
{
    public interface IMinerStatusProcessing
    {
        event EventHandler<int> ControlStateUpdated;
        event EventHandler<int> StatusUpdated;

        int GetCommandQueueSize();
        void UpdateControlState(MinerBase miner, MinerControlState controlState);
        void UpdateStatus(int minerId, StatusUpdate status);
    }
}
