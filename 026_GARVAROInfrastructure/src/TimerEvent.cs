using System;
using System.Threading;

namespace GARVARO.Infrastructure
{
    /// <summary> Calls an action at a fixed interval on a pool thread; a call still running is not overlapped. </summary>
    public class TimerEvent
    {
        private Timer _timer;
        private int _running;

        public void CreateIntervalCallback(int intervalMs, Action callback)
        {
            _timer?.Dispose();
            _timer = new Timer(_ =>
            {
                if (Interlocked.Exchange(ref _running, 1) == 1) return;
                try
                {
                    callback();
                }
                catch (Exception ex)
                {
                    Logger.LogException(ex, true, "TimerEvent");
                }
                finally
                {
                    _running = 0;
                }
            }, null, intervalMs, intervalMs);
        }
    }
}
