/*
 * Init takes a window in minutes back from now, and GetPowerUsage reads one miner's power usage by
 * id as a long.
 */
namespace CaldeRia.ScriptInterface
{
    public interface IMiningHistoryProvider
    {
        void Init(int minutesAgoFrom, int minutesAgoTo);

        long GetPowerUsage(int minerId);
    }
}
