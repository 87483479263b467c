using System;
using System.Collections.Generic;
using System.Linq;

namespace CaldeRia.App.Shared.Intelligence.History
{
    /// <summary>
    /// The latest history items of one miner, oldest first, at most capacity of them.
    /// </summary>
    public class MinerHistoryBuffer
    {
        private readonly int capacity;
        private readonly List<HistoryItem> items = new List<HistoryItem>();
        private readonly object sync = new object();

        public MinerHistoryBuffer(int capacity)
        {
            this.capacity = Math.Max(capacity, 1);
        }

        public void AddHistoryItem(HistoryItem item)
        {
            lock (sync)
            {
                items.Add(item);
                if (items.Count > capacity)
                {
                    items.RemoveAt(0);
                }
            }
        }

        public void Clear()
        {
            lock (sync)
            {
                items.Clear();
            }
        }

        /// <summary>
        /// True when the buffer reaches back lastMinutes.
        /// </summary>
        public bool Available(int lastMinutes)
        {
            lock (sync)
            {
                return items.Count > 0 && items[0].TimeUtc <= DateTime.UtcNow.AddMinutes(-lastMinutes);
            }
        }

        public List<HistoryItem> GetInRange(int lastMinutes)
        {
            var from = DateTime.UtcNow.AddMinutes(-lastMinutes);
            lock (sync)
            {
                return items.Where(d => d.TimeUtc >= from).ToList();
            }
        }

        /// <summary>
        /// The newest item taken at least secondsAgo back; the oldest item when none is that old.
        /// </summary>
        public HistoryItem GetSnapshot(int secondsAgo)
        {
            var at = DateTime.UtcNow.AddSeconds(-secondsAgo);
            lock (sync)
            {
                return items.LastOrDefault(d => d.TimeUtc <= at) ?? items.FirstOrDefault();
            }
        }
    }
}
