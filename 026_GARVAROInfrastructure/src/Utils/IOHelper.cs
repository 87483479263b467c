using System;
using System.IO;

namespace GARVARO.Infrastructure.Utils
{
    public static class IOHelper
    {
        /// <summary> The folder of the running program. </summary>
        public static string GetApplicationPathWithoutFilename()
        {
            return AppDomain.CurrentDomain.BaseDirectory;
        }

        public static bool SafeRemoveFile(string path)
        {
            try
            {
                if (File.Exists(path)) File.Delete(path);
                return true;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex, true, "SafeRemoveFile " + path);
                return false;
            }
        }

        /// <summary> Size in bytes, or -1 when the file is missing. </summary>
        public static long GetFileSize(string path)
        {
            var info = new FileInfo(path);
            return info.Exists ? info.Length : -1;
        }

        public static bool SafeCreateDirIfNeeded(string path)
        {
            try
            {
                Directory.CreateDirectory(path);
                return true;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex, true, "SafeCreateDirIfNeeded " + path);
                return false;
            }
        }
    }
}
