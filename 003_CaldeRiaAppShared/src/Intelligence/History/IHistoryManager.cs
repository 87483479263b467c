/*
 * Contract giving a miner's history snapshot from a number of seconds ago, plus Run.
 */
namespace CaldeRia.App.Shared.Intelligence.History
{
    public interface IHistoryManager
    {
        HistoryItem GetSnapshotForMiner(int minerId, int secondsAgo);
        void Run();
    }
}
