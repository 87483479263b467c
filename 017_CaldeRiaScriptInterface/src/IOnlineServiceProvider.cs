/*
 * Declares lookups of per-algorithm earnings from an online service, given as BTC per MH/s per
 * day, and refreshes of one service or all services.
 */
using CaldeRia.Infrastructure.Intelligence;

namespace CaldeRia.ScriptInterface
{
    public interface IOnlineServiceEntry
    {
        double BtcPerMhsPerDay { get; }
    }

    public interface IOnlineServiceProvider
    {
        IOnlineServiceEntry GetEntry(OnlineServiceType serviceType, string algorithm);

        void UpdateStatistics(OnlineServiceType serviceType);

        void UpdateStatisticsAll();
    }
}
