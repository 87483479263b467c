/*
 * Contract for replacing variables in text, either for a miner or for a notification.
 */
using CaldeRia.Infrastructure.Contracts.Miner;
using System.Collections.Generic;

namespace CaldeRia.App.Shared.Intelligence
{
    public interface IAppVariableReplacer
    {
        /// <summary>
        /// The two overloads differ only in taking a miner id or a MinerBase. notificationId
        /// defaults to 0, and originalMessage and allMiners default to null.
        /// </summary>
        string ReplaceVariables(string input, int minerId, int notificationId = 0, string originalMessage = null, List<MinerBase> allMiners = null);
        string ReplaceVariables(string input, MinerBase miner, int notificationId = 0, string originalMessage = null, List<MinerBase> allMiners = null);
        string ForMiner(string input, MinerBase miner, List<MinerBase> allMiners = null);
        string ForNotification(string input, int notificationId, string originalMessage);
    }
}
