using System;
using System.Runtime.InteropServices;
using System.Threading;
using GARVARO.Infrastructure;

namespace CaldeRia.RemoteAgent.Linux.Components
{
    /// <summary>
    /// Runs the agent's main thread, then holds the process until the gate is signalled: by the
    /// agent itself, by SIGTERM, or, when run as a daemon, by SIGINT (in a console, Ctrl+C is the
    /// agent's own). Completed is raised once the gate opens.
    /// </summary>
    public class DaemonLauncher
    {
        private readonly bool isDaemon;
        private readonly Thread mainThread;
        private readonly ManualResetEventSlim gate = new ManualResetEventSlim(false);
        private string label;
        private EventHandler completed;

        public DaemonLauncher(bool isDaemon, Thread mainThread)
        {
            this.isDaemon = isDaemon;
            this.mainThread = mainThread;
        }

        public void SetLabel(string label)
        {
            this.label = label;
        }

        public void AddCompleted(EventHandler handler)
        {
            completed += handler;
        }

        public void RunAndWait(string[] args)
        {
            PosixSignalRegistration sigterm = PosixSignalRegistration.Create(PosixSignal.SIGTERM, OnSignal);
            PosixSignalRegistration sigint = null;
            if (isDaemon)
            {
                sigint = PosixSignalRegistration.Create(PosixSignal.SIGINT, OnSignal);
            }

            Logger.LogMessage(label + " running" + (isDaemon ? " as daemon" : " in console"));
            mainThread.Start();
            gate.Wait();

            sigterm.Dispose();
            sigint?.Dispose();
            Logger.LogMessage(label + " stopping");
            completed?.Invoke(this, EventArgs.Empty);
        }

        private void OnSignal(PosixSignalContext context)
        {
            // The process does not end at once: the gate opens and the stop runs from RunAndWait.
            context.Cancel = true;
            SignalGate();
        }

        /// <summary>
        /// Opens the gate on a stop asked for by the core.
        /// </summary>
        public void ReleaseGate()
        {
            gate.Set();
        }

        /// <summary>
        /// Opens the gate after the agent has stopped itself.
        /// </summary>
        public void SignalGate()
        {
            gate.Set();
        }
    }
}
