using System;
using System.IO;
using System.Xml.Serialization;
using GARVARO.Infrastructure.Utils;

namespace GARVARO.Infrastructure
{
    /// <summary>
    /// Settings of type T held in static state and stored as an XML file at FullFilename.
    /// </summary>
    public class PersistentConfig<T> where T : class, new()
    {
        public class LoadResult
        {
            public T Config { get; set; }
        }

        private static readonly object _lock = new object();

        public static T Data { get; set; }

        public static string FullFilename { get; set; }

        public static event EventHandler Changed;

        private static XmlSerializer serializer;

        /// <summary>
        /// Types stored in the file below T's members that T's own attributes do not name, such as
        /// those of an assembly built on T's; set before the first load.
        /// </summary>
        public static void SetExtraTypes(params Type[] extraTypes)
        {
            serializer = new XmlSerializer(typeof(T), extraTypes);
        }

        /// <summary> Loads Data from FullFilename, or starts from new settings when there is none. </summary>
        public static void InitConfig()
        {
            Data = LoadConfig(FullFilename).Config ?? new T();
        }

        /// <summary> Reads the settings file at path; Config is null when it is missing or unreadable. </summary>
        public static LoadResult LoadConfig(string path)
        {
            var result = new LoadResult();
            lock (_lock)
            {
                if (!string.IsNullOrEmpty(path) && File.Exists(path))
                    result.Config = XmlHelper.DeserializeFromFile<T>(path, serializer);
            }
            return result;
        }

        public static bool SaveConfig(bool triggerChangeEvent)
        {
            try
            {
                lock (_lock)
                {
                    string dir = Path.GetDirectoryName(FullFilename);
                    if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
                    XmlHelper.SerializeToFile(Data, FullFilename, serializer);
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex, true, "SaveConfig " + FullFilename);
                return false;
            }
            if (triggerChangeEvent) TriggerChangeHint();
            return true;
        }

        /// <summary> Tells the listeners of Changed that the settings were changed. </summary>
        public static void TriggerChangeHint()
        {
            Changed?.Invoke(Data, EventArgs.Empty);
        }
    }
}
