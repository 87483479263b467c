using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace GARVARO.Infrastructure
{
    /// <summary>
    /// Runs queued actions with at most maxThreads at once and reports the percentage done.
    /// </summary>
    public class ThreadManager
    {
        private readonly object _lock = new object();
        private readonly List<Action> _actions = new List<Action>();
        private readonly int _maxThreads;
        private readonly Action<int> _percentDoneReport;
        private readonly int _intervalMs;
        private volatile bool _cancelled;

        public ThreadManager(int maxThreads, Action<int> percentDoneReport = null, int intervalMs = 0)
        {
            _maxThreads = Math.Max(1, maxThreads);
            _percentDoneReport = percentDoneReport;
            _intervalMs = intervalMs;
        }

        public void AddAction(Action action)
        {
            lock (_lock) _actions.Add(action);
        }

        public int Count()
        {
            lock (_lock) return _actions.Count;
        }

        public void Clear()
        {
            lock (_lock) _actions.Clear();
        }

        /// <summary> Stops starting the actions not started yet. </summary>
        public void Cancel()
        {
            _cancelled = true;
        }

        public void RunAndWait()
        {
            RunAndWait(_intervalMs);
        }

        /// <summary>
        /// Runs every queued action, waiting intervalMs between starts, and returns when all have
        /// ended or, with timeoutSeconds above 0, when that time is up.
        /// </summary>
        public void RunAndWait(int intervalMs, int timeoutSeconds = 0)
        {
            Action[] actions;
            lock (_lock) actions = _actions.ToArray();
            _cancelled = false;

            int done = 0;
            var tasks = new List<Task>();
            var slots = new SemaphoreSlim(_maxThreads);
            foreach (var action in actions)
            {
                if (_cancelled) break;
                slots.Wait();
                // Each action has a thread of its own: actions that wait on async work would
                // otherwise hold the pool threads that work needs.
                tasks.Add(Task.Factory.StartNew(() =>
                {
                    try
                    {
                        action();
                    }
                    catch (Exception ex)
                    {
                        Logger.LogException(ex, true, "ThreadManager");
                    }
                    finally
                    {
                        slots.Release();
                        _percentDoneReport?.Invoke(Interlocked.Increment(ref done) * 100 / actions.Length);
                    }
                }, TaskCreationOptions.LongRunning));
                if (intervalMs > 0) Thread.Sleep(intervalMs);
            }
            if (timeoutSeconds > 0) Task.WaitAll(tasks.ToArray(), timeoutSeconds * 1000);
            else Task.WaitAll(tasks.ToArray());
        }
    }
}
