using System;
using System.IO;
using GARVARO.Infrastructure;

namespace CaldeRia.Components
{
    /// <summary>
    /// The folders the desktop program keeps its files in: the settings (ConfigData.xml, client
    /// profiles, coin images) in the storage folder, logs and generated files in the local one.
    /// </summary>
    public class StorageManager : IStorageManager
    {
        private const string FolderName = "CaldeRia";

        private readonly string storagePath;
        private readonly string localDataPath;

        public StorageManager(string storagePath, string localDataPath)
        {
            this.storagePath = storagePath;
            this.localDataPath = localDataPath;
            Directory.CreateDirectory(storagePath);
            Directory.CreateDirectory(localDataPath);
        }

        /// <summary> The user's application data folders, as the program uses them when started. </summary>
        public static StorageManager CreateDefault()
        {
            return new StorageManager(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), FolderName),
                Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), FolderName));
        }

        public string GetStoragePath()
        {
            return storagePath;
        }

        public string GetLocalDataPath()
        {
            return localDataPath;
        }
    }
}
