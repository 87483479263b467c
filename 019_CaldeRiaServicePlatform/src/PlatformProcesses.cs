using GARVARO.Infrastructure.Utils;
using System.Diagnostics;

namespace CaldeRia.Service.Platform
{
    /// <summary>
    /// Carry references to all miner processes.
    /// </summary>
    public class PlatformProcesses
    {
        /// <summary>
        /// The parent is optional; without one, GetPreferParent falls back to the mining process.
        /// </summary>
        public PlatformProcesses(Process miningProcess, Process parentProcess = null)
        {
            MiningProcess = miningProcess;
            ParentProcess = parentProcess;
        }

        /// <summary>
        /// A parent pid of zero or below means no parent, so ParentProcess stays null. Otherwise
        /// the process is looked up by pid and may still be null if it can't be found.
        /// </summary>
        public PlatformProcesses(Process miningProcess, int parentPid)
        {
            MiningProcess = miningProcess;

            if (parentPid > 0)
            {
                ParentProcess = ProcessHelper.SafeGetProcessByPid(parentPid);
            }
        }

        /// <summary>
        /// A handle to a mining process started by an AM executable.
        /// </summary>
        public Process MiningProcess { get; set; }

        /// <summary>
        /// A handle to a parent (admin) process started by an AM executable.
        /// </summary>
        public Process ParentProcess { get; set; }

        /// <summary>
        /// This should be ParentProcess in most scenarios.
        /// </summary>
        /// <returns></returns>
        public Process GetPreferParent()
        {
            if (ParentProcess == null)
            {
                // With no parent, the mining process itself is the one to act on.
                return MiningProcess;
            }

            return ParentProcess;
        }
    }
}
