/*
 * Contract for sending a message of a given MessageType to a recipient and returning a bool. Every
 * parameter after body is optional: isTestMessage defaults to false and the others default to
 * null.
 */
using CaldeRia.Infrastructure.Contracts.MessageModels;
using CaldeRia.Infrastructure.Contracts.Miner;
using System.Collections.Generic;

namespace CaldeRia.App.Shared.Intelligence.Notifications
{
    public interface INotificationChannelManager
    {
        bool Send(MessageType type, string to, string body, string subject = null, INotificationProperties properties = null, MinerBase miner = null, bool isTestMessage = false,
            List<MessageModelVariation> messageVariations = null, List<MinerBase> allMiners = null);
    }
}
