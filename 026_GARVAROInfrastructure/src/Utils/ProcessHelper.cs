using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace GARVARO.Infrastructure.Utils
{
    public interface IProcessHelper
    {
        string GetProcessOutput(string fileName, string arguments, IDictionary<string, string> environment, bool logErrors);
    }

    public class ProcessHelper : IProcessHelper
    {
        /// <summary> The shell, its argument that takes a command line, and the variable for extra parameters. </summary>
        public const string CmdPath = "/bin/bash";
        public const string CmdArguments = "-c";
        public const string CmdParams = "CMD_PARAMS";

        /// <summary> Runs the program and returns what it wrote to its output; empty when it could not run. </summary>
        public string GetProcessOutput(string fileName, string arguments, IDictionary<string, string> environment, bool logErrors)
        {
            try
            {
                var psi = new ProcessStartInfo(fileName, arguments ?? string.Empty)
                {
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true,
                    CreateNoWindow = true
                };
                if (environment != null)
                {
                    foreach (var variable in environment) psi.EnvironmentVariables[variable.Key] = variable.Value;
                }
                using (var process = Process.Start(psi))
                {
                    var error = process.StandardError.ReadToEndAsync();
                    string output = process.StandardOutput.ReadToEnd();
                    process.WaitForExit();
                    if (logErrors && process.ExitCode != 0)
                        Logger.LogWarning(fileName + " " + arguments + " exited with " + process.ExitCode + ": " + error.Result);
                    return output;
                }
            }
            catch (Exception ex)
            {
                if (logErrors) Logger.LogException(ex, true, "GetProcessOutput " + fileName);
                return string.Empty;
            }
        }

        /// <summary> Runs the command line through the shell, so patterns and pipes work. </summary>
        public static string GetConsoleOutput(string fileName, string arguments = null, IDictionary<string, string> environment = null, bool logErrors = true)
        {
            string commandLine = (fileName + " " + arguments).Trim().Replace("\"", "\\\"");
            return new ProcessHelper().GetProcessOutput(CmdPath, CmdArguments + " \"" + commandLine + "\"", environment, logErrors);
        }

        /// <summary> Waits up to the given seconds for the process to end; true when it has ended. </summary>
        public static bool WaitProcessExit(int processId, int seconds)
        {
            Process process = SafeGetProcessByPid(processId);
            if (process == null) return true;
            using (process)
            {
                // Polled: Mono does not wait on a process it did not start.
                DateTime deadline = DateTime.UtcNow.AddSeconds(seconds);
                while (!process.HasExited)
                {
                    if (DateTime.UtcNow >= deadline) return false;
                    System.Threading.Thread.Sleep(250);
                }
                return true;
            }
        }

        public static Process SafeGetProcessByPid(int processId)
        {
            try
            {
                return Process.GetProcessById(processId);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary> Start information that asks for administrator rights. </summary>
        public static ProcessStartInfo PrepareElevatedLaunch()
        {
            return new ProcessStartInfo { UseShellExecute = true, Verb = "runas" };
        }
    }
}
