using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.ResourceAccess;
using GARVARO.Infrastructure;
using GARVARO.Infrastructure.ReleaseManagement;
using GARVARO.Infrastructure.Utils;

namespace CaldeRia.Service.Platform.Linux
{
    /// <summary>
    /// The Linux platform: miners run as child processes, commands through /bin/sh, archives
    /// are extracted with ArchiveExtractor.
    /// </summary>
    public class LinuxPlatform : PlatformBase
    {
        /// <summary>
        /// Setting that turns the agent's reboot and shutdown commands into log lines.
        /// </summary>
        public const string NoPowerActionsVariable = "CALDERIA_NO_POWER_ACTIONS";

        private ISystemManager systemManager;

        public override string PlatformName
        {
            get { return "Linux"; }
        }

        public override ISystemManager SystemManager
        {
            get
            {
                if (systemManager == null)
                {
                    systemManager = new CaldeRia.ResourceAccess.SystemMonitor.Linux.SystemManager(true, Environment.IsPrivilegedProcess);
                }
                return systemManager;
            }
        }

        public override IClockingManager ClockingManager
        {
            get { return CaldeRia.ResourceAccess.SystemMonitor.Linux.LinuxClockingManager.Instance; }
        }

        /// <summary>
        /// The system log folder when running as root, else null.
        /// </summary>
        public static string GetSystemLogFolderOrNull()
        {
            if (!Environment.IsPrivilegedProcess)
            {
                return null;
            }
            return Path.Combine("/var/log", Assembly.GetEntryAssembly().GetName().Name);
        }

        public override ProcessStartInfo PrepareBatchCommands(string folder, string commands)
        {
            return new ProcessStartInfo("/bin/sh", "-c \"" + (commands ?? string.Empty).Replace("\"", "\\\"") + "\"")
            {
                WorkingDirectory = folder,
                UseShellExecute = false
            };
        }

        public override Process CreateProcess()
        {
            return new Process();
        }

        public override PlatformProcesses StartProcess(Process process, ProcessStartInfo startInfo, string minerEnvVars, bool isRedirect, int minerInstanceId, ManagedMiner miner, bool isStartModeHelp, string effectiveEngine, string minerExecutable)
        {
            startInfo.UseShellExecute = false;
            startInfo.RedirectStandardOutput = isRedirect;
            startInfo.RedirectStandardError = isRedirect;
            // minerEnvVars holds NAME=VALUE pairs separated by ';'.
            foreach (var pair in (minerEnvVars ?? string.Empty).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int equals = pair.IndexOf('=');
                if (equals > 0)
                {
                    startInfo.Environment[pair.Substring(0, equals).Trim()] = pair.Substring(equals + 1);
                }
            }
            process.StartInfo = startInfo;
            process.Start();
            Logger.LogMessage("Started " + startInfo.FileName + " " + startInfo.Arguments + " as pid " + process.Id);
            return new PlatformProcesses(process);
        }

        /// <summary>
        /// Archives do not keep the executable bit: a miner file that its owner cannot run is
        /// made executable.
        /// </summary>
        public override void OnBeforeStartMiner(string minerFileName)
        {
            if (File.Exists(minerFileName) && (File.GetUnixFileMode(minerFileName) & UnixFileMode.UserExecute) == 0)
            {
                Chmod.TrySet(minerFileName, Chmod.S_IRWXU | Chmod.S_IRGRP | Chmod.S_IXGRP | Chmod.S_IROTH | Chmod.S_IXOTH);
            }
        }

        public override bool DiagnosticsRedirect(ManagedMiner miner, bool isStartModeHelp)
        {
            return isStartModeHelp;
        }

        public override void GracefulTerminate(PlatformProcesses platformProcesses, int gracefulWaitSeconds, bool runAsAdmin, bool canSupportCtrlC)
        {
            Process process = platformProcesses?.GetPreferParent();
            if (process == null || process.HasExited)
            {
                return;
            }
            ExecuteCommand("kill", "-TERM " + process.Id, false, true);
            if (!ProcessHelper.WaitProcessExit(process.Id, gracefulWaitSeconds))
            {
                Logger.LogWarning("Process " + process.Id + " did not stop in " + gracefulWaitSeconds + " s, killing it");
                process.Kill(true);
            }
        }

        public override int ExecuteCommand(string command, string args, bool runAsAdmin, bool hiddenWindow)
        {
            using (var process = Process.Start(new ProcessStartInfo(command, args ?? string.Empty) { UseShellExecute = false }))
            {
                process.WaitForExit();
                return process.ExitCode;
            }
        }

        public override int ExtractArchive(string compressedFile, string extractPath, string password)
        {
            return new ArchiveExtractor().ExtractArchive(compressedFile, extractPath, password);
        }

        public override void RebootComputer()
        {
            PowerAction("reboot");
        }

        public override void ShutdownComputer()
        {
            PowerAction("poweroff");
        }

        private void PowerAction(string action)
        {
            if (!string.IsNullOrEmpty(Environment.GetEnvironmentVariable(NoPowerActionsVariable)))
            {
                Logger.LogMessage("Computer " + action + " requested, not done (" + NoPowerActionsVariable + " is set): systemctl " + action);
                return;
            }
            Logger.LogMessage("Computer " + action);
            ExecuteCommand("systemctl", action, true, true);
        }

        public override void UpgradeRemote(ReleaseManager releaseManager, string remoteServiceMsiSetup)
        {
            Logger.LogWarning("Remote upgrade is not available on Linux");
        }

        public override string GetMinerLogFolder(MinerBase miner, string minerFolder)
        {
            return minerFolder;
        }
    }
}
