using CaldeRia.Infrastructure;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.Settings;
using CaldeRia.ResourceAccess;
using GARVARO.Infrastructure.ReleaseManagement;
using GARVARO.Infrastructure.Utils;
using System.Diagnostics;

namespace CaldeRia.Service.Platform
{
    using System.Runtime.CompilerServices;
    
    /// <summary>
    /// Miner resource directory: "c:\\Users\\**\\AppData\\Roaming\\CaldeRia\\Miners";
    /// Miner settings directory: "c:\\Users\\**\\AppData\\Roaming\\CaldeRia\\Miners\\{7B7D7FF5-37B9-475A-AA88-043741DE6508}";
    /// </summary>
    public abstract class PlatformBase
    {
        /// <summary>
        /// Access CoreServiceHost from MinerServicePlatform
        /// </summary>
        protected ICoreContext coreContext;

        /// <summary>
        /// Override this only if changing miner settings requires additional code (besides restarting affected miners).
        /// </summary>
        public virtual void OnSettingsUpdated()
        {

        }

        /// <summary>
        /// Override this only if adding a miner requires some additional code.
        /// </summary>
        public virtual void OnBeforeAddMiner()
        {

        }

        /// <summary>
        /// Prepare a shell command line to run a BAT config file (passed as a param) for the miner.
        /// If no commands are provided then BAT is passed without parameters (to be prompted at runtime).
        /// </summary>
        /// <param name="folder"></param>
        /// <param name="commands"></param>
        /// <returns></returns>
        public abstract ProcessStartInfo PrepareBatchCommands(string folder, string commands);

        /// <summary>
        /// Returns a name of the platform (i.e. "Windows")
        /// </summary>
        public abstract string PlatformName { get; }

        /// <summary>
        /// Has the provider provide a handle to (create such) a newly spawned miner process.
        /// </summary>
        /// <returns></returns>
        public abstract Process CreateProcess();

        /// <summary>
        /// Start the mining process above, using a provided start info.
        /// </summary>
        /// <param name="process"></param>
        /// <param name="startInfo"></param>
        /// <param name="minerEnvVars"></param>
        /// <param name="isRedirect"></param>
        /// <param name="minerInstanceId"></param>
        /// <param name="miner"></param>
        /// <param name="isStartModeHelp"></param>
        /// <param name="effectiveEngine"></param>
        /// <param name="minerExecutable"></param>
        /// <returns></returns>
        public abstract PlatformProcesses StartProcess(Process process, ProcessStartInfo startInfo, string minerEnvVars, bool isRedirect, int minerInstanceId, ManagedMiner miner, bool isStartModeHelp, string effectiveEngine, string minerExecutable);

        /// <summary>
        /// Tells whether the miner's output is redirected for diagnostics; abstract, so every
        /// platform must decide it for each miner and help-start mode.
        /// </summary>
        public abstract bool DiagnosticsRedirect(ManagedMiner miner, bool isStartModeHelp);

        /// <summary>
        /// Returns a miner's diagnostics output (debug mode), as provided by a startup diagnostics script (.CaldeRia script file). 
        /// </summary>
        /// <param name="miner"></param>
        /// <returns></returns>
        public virtual string GetDiagnosticsOutput(ManagedMiner miner)
        {
            // The default reports no diagnostics output, so platforms without a startup
            // diagnostics script return an empty string rather than null.
            return string.Empty;
        }

        /// <summary>
        /// Method to send some keys to the process window.
        /// </summary>
        /// <param name="processId">process id to find the window</param>
        /// <param name="keys">AW keys sequence</param>
        public virtual void SendKeys(int processId, string keys)
        {

        }

        /// <summary>
        /// Gracefully terminate a miner (running under its own security context, may be different then the AM's).
        /// 
        /// if: process is gone => return
        /// else try gracefull
        /// after the timeout (if miner is still running): terminate it hard
        /// if fails: continue hard abort (and last-resort, close the window then hard abort it).
        /// </summary>
        /// <param name="platformProcesses"></param>
        /// <param name="gracefulWaitSeconds"></param>
        /// <param name="runAsAdmin"></param>
        /// <param name="canSupportCtrlC"></param>
        public abstract void GracefulTerminate(PlatformProcesses platformProcesses, int gracefulWaitSeconds, bool runAsAdmin, bool canSupportCtrlC);
        
        /// <summary>
        /// Return miner window capture in a screenshot format.
        /// How the miner window is captured could be platform dependent (especially for miners that don't have a window to show).
        /// </summary>
        /// <param name="windowOnly"></param>
        /// <param name="minerId"></param>
        /// <returns></returns>
        public virtual byte[] CaptureScreen(bool windowOnly, int minerId)
        {
            // The default returns null rather than an empty array, so callers must treat null as
            // "no capture available" on platforms that don't override this.
            return null;
        }

        /// <summary>
        /// On a given process ID, find a valid window handle.
        /// </summary>
        /// <param name="platformProcesses"></param>
        /// <param name="minerId"></param>
        public virtual long GetProcessWindowHandle(PlatformProcesses platformProcesses, int minerId)
        {
            // Zero is the default result when no window handle is found or the platform has no
            // windows, so callers should test for zero before using it.
            return 0;
        }

        /// <summary>
        /// Open a command shell (optionally with admin rights) and wait for it to complete.
        /// </summary>
        /// <param name="command"></param>
        /// <param name="args"></param>
        /// <param name="runAsAdmin"></param>
        /// <param name="hiddenWindow"></param>
        /// <returns></returns>
        public abstract int ExecuteCommand(string command, string args, bool runAsAdmin, bool hiddenWindow);

        /// <summary>
        /// Extract contents of a zip archive to a new or an existing folder.
        /// </summary>
        /// <param name="compressedFile">source file</param>
        /// <param name="extractPath">destination path</param>
        /// <param name="password">zip password, if required</param>
        /// <returns>extraction result code</returns>
        public abstract int ExtractArchive(string compressedFile, string extractPath, string password);

        /// <summary>
        /// Abstract because restarting the machine is platform specific; every platform must supply
        /// it.
        /// </summary>
        public abstract void RebootComputer();

        /// <summary>
        /// Abstract like the reboot, so each platform defines how the machine is powered off.
        /// </summary>
        public abstract void ShutdownComputer();

        /// <summary>
        /// Hook that runs with the miner file name before a miner is started; empty by default.
        /// </summary>
        public virtual void OnBeforeStartMiner(string minerFileName)
        {

        }

        /// <summary>
        /// Hook that runs with the instance id after a miner has stopped; empty by default.
        /// </summary>
        public virtual void OnAfterMinerStop(int minerInstanceId)
        {

        }

        /// <summary>
        /// Upgrade other Remote Services via the release manager.
        /// </summary>
        /// <param name="releaseManager"></param>
        /// <param name="remoteServiceMsiSetup"></param>
        public abstract void UpgradeRemote(ReleaseManager releaseManager, string remoteServiceMsiSetup);

        /// <summary>
        /// Allow to perform additional platform specific code before the AM core shutdown.
        /// </summary>
        public virtual void OnShutdown()
        {
            
        }

        /// <summary>
        /// The context is only assigned here, so coreContext stays null until this is called;
        /// members that read it must not run earlier.
        /// </summary>
        public void SetCoreContextProvider(ICoreContext coreContext)
        {
            this.coreContext = coreContext;
        }

        /// <summary>
        /// Each platform exposes its own system manager.
        /// </summary>
        public abstract ISystemManager SystemManager { get; }

        /// <summary>
        /// The platform's GPU clocking; null where the platform has none.
        /// </summary>
        public virtual IClockingManager ClockingManager
        {
            get { return null; }
        }

        /// <summary>
        /// The default opens nothing and returns false, so false can mean either a failure or no
        /// firewall support on this platform.
        /// </summary>
        public virtual bool OpenFirewallPort(int port)
        {
            return false;
        }

        /// <summary>
        /// Abstract, so each platform decides where a given miner's logs live, based on the miner's
        /// folder.
        /// </summary>
        public abstract string GetMinerLogFolder(MinerBase miner, string minerFolder);
    }
}
