using System;

namespace GARVARO.Infrastructure
{
    /// <summary>
    /// Lets a call through at most once per interval (maxPassCount times when above one); the
    /// first call passes.
    /// </summary>
    public class TimedBlocker
    {
        private readonly object _lock = new object();
        private readonly int _maxPassCount;
        private TimeSpan _interval;
        private DateTime _windowStart = DateTime.MinValue;
        private int _passCount;

        public TimedBlocker(int minutes = 0, int timeoutInSec = 0, int maxPassCount = 0)
        {
            _maxPassCount = Math.Max(1, maxPassCount);
            UpdateTimed(minutes, timeoutInSec);
        }

        public void UpdateTimed(int minutes, int seconds = 0)
        {
            _interval = TimeSpan.FromMinutes(minutes) + TimeSpan.FromSeconds(seconds);
        }

        public bool TryPass()
        {
            DateTime now = DateTime.UtcNow;
            if (now - _windowStart >= _interval)
            {
                _windowStart = now;
                _passCount = 0;
            }
            if (_passCount >= _maxPassCount) return false;
            _passCount++;
            return true;
        }

        public bool TryPassWithLock()
        {
            lock (_lock)
            {
                return TryPass();
            }
        }

        /// <summary> The next TryPass goes through whatever the time. </summary>
        public void AllowNextPass()
        {
            _windowStart = DateTime.MinValue;
        }

        /// <summary> Starts a new interval from now. </summary>
        public void ResetTimer()
        {
            _windowStart = DateTime.UtcNow;
            _passCount = _maxPassCount;
        }
    }
}
