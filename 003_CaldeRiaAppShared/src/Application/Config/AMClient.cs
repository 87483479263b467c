/*
 * Keeps one client configuration per subdirectory under the storage path, in static state shared
 * with the PersistentConfig base class. Init must run before Save or SetLogLevel: it sets the log
 * level, the file path and Data. Save writes only once that path is set. GetAllConfig scans every
 * client subdirectory and keeps the configurations that have a server name.
 */
using CaldeRia.App.Shared.Settings;
using GARVARO.Infrastructure;
using GARVARO.Infrastructure.Utils;
using System;
using System.Collections.Generic;
using System.IO;

namespace CaldeRia.App.Shared.Application.Config
{
    public class AMClient : PersistentConfig<ConfigClient>
    {
        public AMClient()
            : base()
        {

        }

        public static string DirectoryName { get; private set; }
        public static void Init(ConfigClientPath config)
        {
            Logger.SetLogLevel(config.ConfigClient.LogLevel);

            DirectoryName = config.DirectoryName;
            // The path is storage root, then client subdirectory, then the validated directory
            // name, then the client filename.
            FullFilename = Path.Combine(ObjectContainer.Get<IStorageManager>().GetStoragePath(), Constants.ConfigClientSubDirectory, config.GetValidDirectoryName(), Constants.ConfigClientFilename);
            Data = config.ConfigClient;
            // PersistentConfig<ConfigData> is a different closed generic type, so its static Data
            // is separate from this class's Data.
            Data.UpdateConfigData(PersistentConfig<ConfigData>.Data);
        }
        public static bool Save()
        {
            // Before Init the path is unset, so Save returns false and writes nothing.
            if (!String.IsNullOrEmpty(FullFilename))
            {
                var dir = Path.GetDirectoryName(FullFilename);
                if (!Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }

                return SaveConfig(false);
            }
            return false;
        }

        public static List<ConfigClientPath> GetAllConfig()
        {
            var result = new List<ConfigClientPath>();
            var dh = new DirectoryHelper();
  
            foreach (var dirInfo in dh.GetDirectories(Path.Combine(ObjectContainer.Get<IStorageManager>().GetStoragePath(), Constants.ConfigClientSubDirectory)))
            {
                var config = LoadConfig(Path.Combine(dirInfo.FullName, Constants.ConfigClientFilename)).Config;
                // A null configuration or an empty server name leaves that directory out of the
                // result.
                if (!String.IsNullOrEmpty(config?.ServerName))
                    result.Add(new ConfigClientPath(dirInfo.Name, config));
            }
            return result;


        }

        public static void SetLogLevel(LogLevel logLevel)
        {
            Logger.SetLogLevel(logLevel);
            // Without Init the logger level still changes, but nothing is stored or saved.
            if (Data != null)
            {
                Data.LogLevel = logLevel;
                Save();
            }
        }
    }
}
