using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace GARVARO.Infrastructure
{
    /// <summary>
    /// Application log: one file named after the application in the folder given to Init.
    /// </summary>
    public static class Logger
    {
        private static readonly object _lock = new object();
        private static string _folder;
        private static string _fileName;
        private static bool _isConsole;
        private static LogLevel _logLevel = LogLevel.Info;

        public static void Init(string folder, string name, bool isAdministrator = false, bool isConsole = false)
        {
            lock (_lock)
            {
                Directory.CreateDirectory(folder);
                _folder = folder;
                _fileName = Path.Combine(folder, name + ".log");
                _isConsole = isConsole;
            }
        }

        public static void SetLogLevel(LogLevel logLevel)
        {
            _logLevel = logLevel;
        }

        /// <summary> The log folder, ending with a separator. </summary>
        public static string GetPath()
        {
            string folder = _folder ?? AppDomain.CurrentDomain.BaseDirectory;
            return folder.EndsWith(Path.DirectorySeparatorChar.ToString()) ? folder : folder + Path.DirectorySeparatorChar;
        }

        /// <summary> The last lines of a log file, at most maxLines of them. </summary>
        public static string GetLogLastLines(string path, int maxLines)
        {
            var lines = new Queue<string>();
            lock (_lock)
            {
                using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                using (var reader = new StreamReader(stream))
                {
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        lines.Enqueue(line);
                        if (lines.Count > maxLines) lines.Dequeue();
                    }
                }
            }
            return string.Join(Environment.NewLine, lines);
        }

        public static void Close()
        {
            lock (_lock)
            {
                _fileName = null;
            }
        }

        public static void LogMessage(string message)
        {
            Write(LogLevel.Standard, message);
        }

        public static void LogInfo(string message, object source = null)
        {
            Write(LogLevel.Info, source == null ? message : source + ": " + message);
        }

        public static void LogInfo2(string message)
        {
            Write(LogLevel.Debug, message);
        }

        public static void LogWarning(string message)
        {
            Write(LogLevel.Warning, message);
        }

        public static void LogError(string message, bool silentMessage = false)
        {
            Write(LogLevel.Error, message, !silentMessage);
        }

        public static void LogException(Exception ex, bool silentMessage = false, string methodName = null, bool detailed = false, bool forceLog = false)
        {
            var text = new StringBuilder();
            if (!string.IsNullOrEmpty(methodName)) text.Append(methodName).Append(": ");
            text.Append(ex == null ? "(no exception)" : ex.GetType().FullName + ": " + ex.Message);
            if (ex != null && (detailed || !silentMessage))
            {
                for (var inner = ex.InnerException; inner != null; inner = inner.InnerException)
                    text.Append(" ---> ").Append(inner.GetType().FullName).Append(": ").Append(inner.Message);
                if (detailed) text.Append(Environment.NewLine).Append(ex.StackTrace);
            }
            Write(forceLog ? LogLevel.Off : LogLevel.Error, text.ToString(), !silentMessage);
        }

        internal static void Write(LogLevel level, string message, bool toConsole = false)
        {
            if (level > _logLevel || (_logLevel == LogLevel.Off && level != LogLevel.Off)) return;

            string line = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " [" + (level == LogLevel.Off ? LogLevel.Error : level) + "] " + message;
            lock (_lock)
            {
                if (_isConsole || toConsole && _fileName == null) Console.WriteLine(line);
                if (_fileName == null) return;
                try
                {
                    File.AppendAllText(_fileName, line + Environment.NewLine, new UTF8Encoding(false));
                }
                catch (IOException)
                {
                }
            }
        }
    }

    /// <summary>
    /// A log for one part of the program, keeping lines up to its own level.
    /// </summary>
    public class LogContext
    {
        private readonly LogLevel _level;

        public LogContext(LogLevel level)
        {
            _level = level;
        }

        public LogContext(int level) : this((LogLevel)level)
        {
        }

        public void Log(string message, LogLevel level)
        {
            if (level <= _level) Logger.Write(level, message);
        }
    }
}
