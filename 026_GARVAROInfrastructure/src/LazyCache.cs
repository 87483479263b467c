using System;
using System.Collections.Concurrent;

namespace GARVARO.Infrastructure
{
    /// <summary>
    /// Keeps a loaded value for the given time; a null result is kept too only when cacheNull is set.
    /// </summary>
    public class LazyCache<T>
    {
        private readonly object _lock = new object();
        private readonly TimeSpan _lifetime;
        private readonly Func<T> _loader;
        private readonly bool _cacheNull;
        private T _value;
        private DateTime _loadedUtc = DateTime.MinValue;

        public LazyCache(TimeSpan lifetime, Func<T> loader = null, bool cacheNull = false)
        {
            _lifetime = lifetime;
            _loader = loader;
            _cacheNull = cacheNull;
        }

        public T Get(Func<T> loader = null, bool forceRefresh = false)
        {
            lock (_lock)
            {
                if (forceRefresh || DateTime.UtcNow - _loadedUtc >= _lifetime)
                {
                    T value = (loader ?? _loader)();
                    _value = value;
                    _loadedUtc = value != null || _cacheNull ? DateTime.UtcNow : DateTime.MinValue;
                }
                return _value;
            }
        }
    }

    /// <summary> Keeps a loaded value per key for the given time. </summary>
    public class LazyCacheDict<TKey, TValue>
    {
        private readonly TimeSpan _lifetime;
        private readonly ConcurrentDictionary<TKey, Tuple<DateTime, TValue>> _entries = new ConcurrentDictionary<TKey, Tuple<DateTime, TValue>>();

        public LazyCacheDict(TimeSpan lifetime)
        {
            _lifetime = lifetime;
        }

        public TValue Get(TKey key, Func<TValue> loader)
        {
            if (_entries.TryGetValue(key, out var entry) && DateTime.UtcNow - entry.Item1 < _lifetime)
                return entry.Item2;

            TValue value = loader();
            _entries[key] = Tuple.Create(DateTime.UtcNow, value);
            return value;
        }

        public void Remove(TKey key)
        {
            _entries.TryRemove(key, out _);
        }
    }
}
