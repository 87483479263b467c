/*
 * Declares the derived values a progress expression can request for one miner: temperatures by
 * index and position, dead device count, coins and BTC per day, and power usage. It also covers
 * the last worker and running time, MAC address, main pool status and number formatting.
 */
using CaldeRia.Infrastructure.Contracts.Status;

namespace CaldeRia.ScriptInterface.ProgressField
{
    public interface IProgressMiningHelper
    {
        string FormatValue(double value);

        string GetAllAntminerPicTemperatures();

        string GetAsicDescription();

        double GetBtcPerDay();

        int GetChipTemperature(int index, int position);

        double GetCoinsPerDay();

        int GetDeadDeviceCount();

        string GetLastKnownWorker();

        string GetLastRunning();

        int GetLastRunningSeconds();

        string GetMacAddress();

        PoolStatus GetMainPoolStatus();

        int GetPcbTemperature(int index, int position);

        int GetPicTemperature(int index, int position);

        double GetPowerUsage();
    }
}
