/*
 * Hands out one ch per bj key, creating it on first request and returning that same instance
 * afterwards; every lookup goes through one shared lock.
 */
using System;
using System.Collections.Generic;

internal sealed class InstanceCache {
    object syncRoot = new object();
    Dictionary<bj, ch> entries;

    public InstanceCache() { /* nothing to do. */ }

    internal ch GetOrCreate(bj key) {
        if (key == null) {
            throw new ArgumentNullException();
        }

        lock (syncRoot) {
            // The dictionary is built lazily inside the lock, so it is created at most once.
            if (entries == null) {
                entries = new Dictionary<bj, ch>();
            }

            ch x;
            if (entries.TryGetValue(key, out x) == false) {
                x = new ch(key);
                entries[key] = x;
            }

            return x;
        }
    }
}
