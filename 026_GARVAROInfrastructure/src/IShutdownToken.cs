using System;
using System.Threading;

namespace GARVARO.Infrastructure
{
    public interface IShutdownToken
    {
        bool IsShuttingDown { get; }

        void SleepSecondsObserveShutdown(int seconds);
    }

    /// <summary> Signals the program's shutdown to the threads that watch it. </summary>
    public class ShutdownToken : IShutdownToken
    {
        private readonly ManualResetEvent _shutdown = new ManualResetEvent(false);

        public event EventHandler OnShutdown;

        public bool IsShuttingDown
        {
            get { return _shutdown.WaitOne(0); }
        }

        public void SetShutDown()
        {
            if (!IsShuttingDown)
            {
                _shutdown.Set();
                OnShutdown?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary> Sleeps the given seconds, waking early when shutdown is signalled. </summary>
        public void SleepSecondsObserveShutdown(int seconds)
        {
            _shutdown.WaitOne(TimeSpan.FromSeconds(seconds));
        }
    }
}
