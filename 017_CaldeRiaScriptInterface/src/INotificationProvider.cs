/*
 * Declares how scripts report: information and warning entries, optionally tied to a miner, a
 * manual update trigger, and outgoing mail and Telegram messages.
 */
using CaldeRia.Infrastructure.Contracts.Miner;

namespace CaldeRia.ScriptInterface
{
    public interface INotificationProvider
    {
        void AddInformation(string source, string description, bool notifyOnce, IMinerBase miner = null, bool preventUpdateEvent = false);

        void AddWarning(string source, string description, bool notifyOnce, IMinerBase miner = null);

        void TriggerUpdated();

        void SendMail(string to, string subject, string message);

        void SendTelegram(string message, string group = null);
    }
}
