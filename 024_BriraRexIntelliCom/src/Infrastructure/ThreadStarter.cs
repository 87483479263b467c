using System;
using System.Threading;

namespace BriraRex.IntelliCom.Infrastructure
{
    /// <summary>
    /// Given a ThreadStart method (or compatible method), this class provides a basic mechanism to starting the thread
    /// with an exception handler and a safe way to stop the thread. It is intended to be used only form one purpose, which
    /// is to periodically perform a particular, non-interuptable task.
    /// </summary>
    public class ThreadStarter
    {
        /// <summary>
        /// Meant to be polled by the worker loop so it can exit between units of work.
        /// </summary>
        private bool _shouldStop;
        private bool _starting;
        private Thread _thread;
        private readonly object _lock = new object();

        public ThreadStarter()
        {
        }

        public bool IsAlive
        {
            get
            {
                Thread temp = _thread;
                return temp != null && temp.IsAlive;
            }
        }

        public bool ShouldStop
        {
            get { return _shouldStop; }
            private set { _shouldStop = value; }
        }

        public void Start(ThreadStart threadStart)
        {
            lock (_lock)
            {
                // Only one worker at a time; a second Start while one is alive, or during another
                // Start, throws.
                if (IsAlive)
                {
                    throw new ThreadInterruptedException("Attempt to start a new thread when IsAlive is true.");
                }

                if (_starting)
                {
                    throw new ThreadInterruptedException("Attempt to start another thread while already inside Start.");
                }

                _starting = true;
            }

            // Thread creation runs outside the lock; _starting alone keeps concurrent Start calls
            // out.
            try
            {
                _thread = new Thread(threadStart);
                _thread.Start();
            }
            catch
            {
                // A failed start leaves IsAlive false and is passed on to the caller.
                _thread = null;
                throw;
            }
            finally
            {
                _starting = false;
            }
        }

        public void Stop(Action stopAction)
        {
            Thread thread;
            lock (_lock)
            {
                // A second Stop while one is in progress, or a Stop with no thread, returns at
                // once.
                if (ShouldStop || _thread == null)
                {
                    return;
                }

                ShouldStop = true;
                thread = _thread;
            }

            if (stopAction != null)
            {
                // Lets the caller wake a blocked worker before the Join; without it, a worker that
                // never checks ShouldStop keeps Join waiting.
                stopAction();
            }

            thread.Join();
            lock (_lock)
            {
                if (_thread == thread)
                {
                    _thread = null;
                }
            }

            // Reset last so a later Start and Stop cycle works again.
            ShouldStop = false;
        }
    }
}
