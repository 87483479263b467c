/*
 * Contract returning double uptime values for each miner id, plus PossibleRun.
 */
namespace CaldeRia.App.Shared.Intelligence.History
{
    public interface IUptimeHistory
    {
        double GetUptimeDays1(int minerId);
        double GetUptimeDays30(int minerId);
        void PossibleRun();
    }
}
