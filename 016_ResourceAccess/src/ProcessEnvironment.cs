/*
 * Supplies, from one shared instance, the environment entries for launched processes, one of which
 * is the AMD monitoring tool path found by a file system search. The search runs at most twice per
 * process, its outcome is cached, and a lock stops concurrent first callers from searching in
 * parallel.
 */
using System;
using System.Collections.Generic;
using GARVARO.Infrastructure;
using GARVARO.Infrastructure.Utils;

internal sealed class ProcessEnvironment : Singleton<ProcessEnvironment>
{
    private string _amdSettingsPath;
    private IProcessHelper _processHelper = new ProcessHelper();

    // ReSharper disable once InconsistentNaming
    private static object _settingsLocker = new object();

    /// <summary>
    /// The field is checked again inside the lock so that only one caller searches. A blank result
    /// is retried once after 8 seconds and then replaced by StringHelper.NotAvailable, which stops
    /// later searches; a new dictionary is built on every call.
    /// </summary>
    public IDictionary<string, string> GetEnvironmentVariables()
    {
        if (_amdSettingsPath == null)
        {
            lock (_settingsLocker)
            {
                if (_amdSettingsPath == null)
                {
                    _amdSettingsPath = GetAmdSettingsPath();
                    if (string.IsNullOrWhiteSpace(_amdSettingsPath))
                    {
                        System.Threading.Thread.Sleep(8000);
                        _amdSettingsPath = GetAmdSettingsPath();
                        if (string.IsNullOrWhiteSpace(_amdSettingsPath))
                        {
                            _amdSettingsPath = StringHelper.NotAvailable;
                        }
                    }
                }
            }
        }

        return new Dictionary<string, string>
        {
            {ProcessHelper.CmdPath, ProcessHelper.CmdArguments},
            {ProcessHelper.CmdParams, _amdSettingsPath}
        };
    }

    private string GetAmdSettingsPath()
    {
        string result = null;
        try
        {
            Logger.LogMessage("Begin finding of AMD GPU monitoring tool...");
            var pathWithoutFile = IOHelper.GetApplicationPathWithoutFilename();
            var path = System.IO.Path.Combine(pathWithoutFile, "AmdGpuMonitoringTools.txt");
            // find scans the whole file system for files matching '*bin/amdmeminfo' and writes its
            // list to AmdGpuMonitoringTools.txt beside the application. The returned text is
            // accepted only if it is non-blank and contains "nvidia-smi"; otherwise null is
            // returned.
            var gpuTool = _processHelper.GetProcessOutput(ProcessHelper.CmdPath, "-c \"find / -type f -name '*bin/amdmeminfo' > " + QuoteForShell(path) + "\"", null, false);
            if (!string.IsNullOrWhiteSpace(gpuTool) && gpuTool.Contains("nvidia-smi"))
            {
                result = gpuTool.Trim();
                Logger.LogMessage("AMD GPU monitoring tool path: " + result);
            }
        }
        catch (Exception ex)
        {
            Logger.LogException(ex, false, "AMD GPU path not found", false, true);
        }

        return result;
    }

    private static string QuoteForShell(string value)
    {
        // Wraps the value in single quotes, turning each ' into '\'' and each " into \" for the
        // double-quoted -c text, so a'b becomes 'a'\''b'.
        return "'" + value.Replace("'", "'\\''").Replace("\"", "\\\"") + "'";
    }
}
