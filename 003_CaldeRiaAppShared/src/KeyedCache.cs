/*
 * Hands out one shared CacheEntry per key and creates it on first request. The dictionary is built
 * lazily, and every lookup and insert runs under one lock.
 */
using System;
using System.Collections.Generic;
internal sealed class KeyedCache
{
  private Dictionary<CacheKey, CacheEntry> entries;

  private object syncRoot = new object();

  public KeyedCache()
  {
  }

  internal CacheEntry GetOrCreate(CacheKey key)
  {
    if (key == null)
      throw new ArgumentNullException();
    lock (syncRoot)
    {
      if (entries == null)
        entries = new Dictionary<CacheKey, CacheEntry>();
      CacheEntry entry;
      if (!entries.TryGetValue(key, out entry))
      {
        entry = new CacheEntry(key);
        entries[key] = entry;
      }
      return entry;
    }
  }
}
