/*
 * Gives each awaited operation, keyed by an int id, a deadline after which its task is cancelled.
 * TaskTimer keeps each pending TaskSource both in a dictionary, for lookup by id, and in a
 * SortedSet ordered by deadline. Both collections are guarded by locking the set. One
 * non-repeating System.Timers.Timer is armed for the earliest deadline. When it fires, due entries
 * are removed and cancelled and the timer is re-armed. StopTimer completes a wait with a result
 * and CancelTimer cancels it early. Deadlines are compared with DateTime.UtcNow, so they are read
 * as UTC.
 */
using GARVARO.Infrastructure;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;

namespace BriraRex.IntelliCom.Infrastructure
{
    /// <summary>
    /// Adds a time constraint around an asynchronous operation (Task)
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class TaskSource<T> : IComparable<TaskSource<T>>, IDisposable
    {
        private readonly TaskCompletionSource<T> _tcs;
        private readonly DateTime _timer;
        private readonly int _id;
        private readonly CancellationTokenSource _cts = new CancellationTokenSource();

        public TaskSource(int id, TaskCompletionSource<T> task, DateTime timer)
        {
            // A null task raises ArgumentException, and DateTime.MinValue is rejected as a
            // deadline.
            _tcs = task ?? throw new ArgumentException($"{nameof(task)} cannot be null");

            if (timer == DateTime.MinValue)
            {
                throw new ArgumentException($"{nameof(timer)} cannot be DateTime.MinValue");
            }

            _id = id;
            _timer = timer;
        }

        public TaskCompletionSource<T> TaskCompletionSource
        {
            get { return _tcs; }
        }

        public DateTime DateTimer
        {
            get { return _timer; }
        }

        public int Id
        {
            get { return _id; }
        }

        public CancellationTokenSource CancellationToken
        {
            get { return _cts; }
        }

        /// <summary>
        /// Orders by deadline, then by id, so two entries with the same deadline still compare
        /// unequal and both fit in the SortedSet, which drops items that compare as equal.
        /// </summary>
        public int CompareTo(TaskSource<T> other)
        {
            var result = DateTimer.CompareTo(other.DateTimer);

            if (result != 0)
            {
                return result;
            }

            return Id.CompareTo(other.Id);
        }

        public Task<T> Wait()
        {
            return TaskCompletionSource.Task;
        }

        /// <summary>
        /// Logs and swallows cancellation and any other exception and returns default(T) instead,
        /// so a caller cannot tell a timeout from a real default result.
        /// </summary>
        public async Task<T> TryWait()
        {
            try
            {
                return await TaskCompletionSource.Task;
            }
            catch (TaskCanceledException e)
            {
                Logger.LogInfo($"Task {e.Task.Id} was canceled");
            }
            catch (Exception e)
            {
                Logger.LogException(e);
            }

            return default;
        }

        public void Dispose()
        {
            try
            {
                CancellationToken.Dispose();
            }
            catch
            {
                // ignored
            }
        }
    }

    public class TaskTimer<T> : IDisposable
    {
        /// <summary>
        /// _map and _set always hold the same entries; _set is also the lock object for both of
        /// them and for arming _timer.
        /// </summary>
        private readonly Dictionary<int, TaskSource<T>> _map = new Dictionary<int, TaskSource<T>>();
        private readonly SortedSet<TaskSource<T>> _set = new SortedSet<TaskSource<T>>();
        private readonly System.Timers.Timer _timer = new System.Timers.Timer();

        public TaskTimer()
        {
            _timer.AutoReset = false;
            _timer.Elapsed += (s, e) =>
                              {
                                  var canceled = new List<TaskSource<T>>();
                                  lock (_set)
                                  {
                                      var next = _set.Min;
                                      // Entries due within the next 10 ms are taken in this pass
                                      // too, rather than re-arming for a near-zero interval.
                                      while (next != null && next.DateTimer <= DateTime.UtcNow + TimeSpan.FromMilliseconds(10))
                                      {
                                          canceled.Add(next);
                                          _map.Remove(next.Id);
                                          _set.Remove(next);

                                          next = _set.Min;
                                      }
                                  }

                                  ResetTimer();
                                  // Cancellation runs after the lock is released, so continuations
                                  // started by TrySetCanceled do not run while holding it.
                                  foreach (TaskSource<T> tcs in canceled)
                                  {
                                      tcs.CancellationToken.Cancel();
                                      tcs.TaskCompletionSource.TrySetCanceled();
                                  }
                              };
        }

        public void Dispose()
        {
            CancelAll();
        }

        public int Count => _set.Count;

        public TimeSpan GetTimerExpiration(int id)
        {
            TimeSpan result = TimeSpan.Zero;

            lock (_set)
            {
                if (_map.TryGetValue(id, out TaskSource<T> source))
                {
                    // This is negative when the deadline has passed but the timer has not yet
                    // handled it. An unknown id gives TimeSpan.Zero, the same as a wait due right
                    // now.
                    result = source.DateTimer - DateTime.UtcNow;
                }
            }

            return result;
        }

        public TimeSpan GetNextExpiration()
        {
            TimeSpan next = TimeSpan.Zero;

            lock (_set)
            {
                var source = _set.Min;
                if (source != null)
                {
                    next = source.DateTimer - DateTime.UtcNow;
                }
            }

            return next;
        }

        public TaskSource<T> StartTimer(int id, DateTime timer)
        {
            lock (_set)
            {
                if (_map.ContainsKey(id))
                {
                    // A duplicate id is refused with null, and the existing wait is left
                    // untouched.
                    return null;
                }

                TaskSource<T> source = new TaskSource<T>(id, new TaskCompletionSource<T>(), timer);
                _set.Add(source);
                _map.Add(id, source);

                // Re-arm only when the new entry became the earliest; otherwise the timer already
                // targets an earlier deadline. Example: with one wait pending at +5 s, a new one
                // at +2 s becomes Min, so the timer is reset to about 2 s.
                if (ReferenceEquals(_set.Min, source))
                {
                    ResetTimer();
                }

                return source;
            }
        }

        public bool StopTimer(int id, T result)
        {
            TaskSource<T> source = PopTimer(id);
            if (source == null)
            {
                Logger.LogInfo($"Unable to stop wait: id={id}");
                return false;
            }

            // An unknown or already expired id returned false above; otherwise the removed task
            // completes with result.
            return source.TaskCompletionSource.TrySetResult(result);
        }

        public bool CancelTimer(int id)
        {
            TaskSource<T> source = PopTimer(id);
            if (source == null)
            {
                Logger.LogInfo($"Unable to cancel wait: id={id}");
                return false;
            }

            source.CancellationToken.Cancel();
            return source.TaskCompletionSource.TrySetCanceled();
        }

        private TaskSource<T> PopTimer(int id)
        {
            lock (_set)
            {
                if (_map.TryGetValue(id, out TaskSource<T> source))
                {
                    _map.Remove(id);
                    // Whether the entry was the front must be checked before removal, since
                    // _set.Min changes afterwards. Only in that case does the armed deadline need
                    // to move.
                    bool isFront = ReferenceEquals(_set.Min, source);
                    _set.Remove(source);
                    if (isFront)
                    {
                        ResetTimer();
                    }

                    return source;
                }
            }

            return null;
        }

        private void ResetTimer()
        {
            lock (_set)
            {
                _timer.Stop();

                if (_set.Count == 0)
                {
                    return;
                }

                TimeSpan interval = _set.Min.DateTimer - DateTime.UtcNow;
                // System.Timers.Timer rejects an Interval of zero or less, so an overdue deadline
                // is clamped: one due 3 ms ago gives -3 ms, which becomes 1 ms and fires almost at
                // once.
                if (interval.TotalMilliseconds < 1)
                {
                    interval = TimeSpan.FromMilliseconds(1);
                }

                _timer.Interval = interval.TotalMilliseconds;
                _timer.Start();
            }
        }

        public void CancelAll()
        {
            var canceled = new List<TaskSource<T>>();
            lock (_set)
            {
                // Entries are copied out and both collections cleared under the lock; ResetTimer
                // then finds the set empty and leaves the timer stopped.
                canceled.AddRange(_set);
                _set.Clear();
                _map.Clear();
            }

            ResetTimer();
            foreach (TaskSource<T> tcs in canceled)
            {
                tcs.CancellationToken.Cancel();
                tcs.TaskCompletionSource.TrySetCanceled();
            }
        }
    }
}
