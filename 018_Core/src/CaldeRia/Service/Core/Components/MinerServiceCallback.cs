using System;
using CaldeRia.Infrastructure.Contracts.Commands.Batch;
using CaldeRia.Infrastructure.Contracts.Messages;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.NetworkScan;
using CaldeRia.Infrastructure.Contracts.Status;
using CaldeRia.Infrastructure.Contracts.System;
using CaldeRia.Infrastructure.Dtos;
using static CaldeRia.Infrastructure.Constants.IntelliComMinerConstants;

namespace CaldeRia.Service.Core.Components
{
    /// <summary>
    /// The events the service sends to its manager. The transport that serves the manager
    /// subscribes to EventRaised and sends each event by its name.
    /// </summary>
    public class MinerServiceCallback
    {
        /// <summary>
        /// Raised with the event's name and its content.
        /// </summary>
        public event Action<string, object> EventRaised;

        public void UpdatedStatus(StatusUpdate statusUpdate)
        {
            Raise(MinerCallbackEvents.UpdatedStatus, statusUpdate);
        }

        public void ControlStateChanged(int minerId, MinerControlState state)
        {
            Raise(MinerCallbackEvents.ControlStateChanged, new ControlStateChangedDto { MinerId = minerId, MinerControlState = state });
        }

        public void SystemMessage(SystemMessageLevel level, string message, int minerId, string engineType, string algorithm, int poolId)
        {
            Raise(MinerCallbackEvents.SystemMessage, new SystemMessageDto { SystemMessageLevel = level, Message = message, MinerId = minerId, MinerEngineType = engineType, Algorithm = algorithm, PoolId = poolId });
        }

        public void GeneralMessage(MessageBase message)
        {
            Raise(MinerCallbackEvents.GeneralMessage, new GeneralMessageDto { Message = message });
        }

        public void ReportBatchResult(BatchResult batchResult)
        {
            Raise(MinerCallbackEvents.ReportBatchResult, new ReportBatchResultDto { BatchResult = batchResult });
        }

        public void ReportNetworkScanResult(NetworkScanResult scanResult)
        {
            Raise(MinerCallbackEvents.ReportNetworkScanResult, scanResult);
        }

        private void Raise(string name, object content)
        {
            EventRaised?.Invoke(name, content);
        }
    }
}
