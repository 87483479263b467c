namespace GARVARO.Infrastructure
{
    /// <summary> Where the program keeps its files; the program registers its own in ObjectContainer. </summary>
    public interface IStorageManager
    {
        string GetStoragePath();

        string GetLocalDataPath();
    }
}
