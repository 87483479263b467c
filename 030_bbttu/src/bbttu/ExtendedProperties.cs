/*
 * Stores named values of any type, including null, in a thread-safe dictionary keyed by string,
 * with fixed key names for well-known entries. Reads, writes, removal and enumeration all go
 * straight to that one dictionary, so calls from several threads need no outside locking.
 */
namespace bbttu
{
    using System;
    using System.Collections;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using JetBrains.Annotations;

    internal class ExtendedProperties : IEnumerable, ohyrl
    {
        /// <summary>
        /// Keys are compared by exact ordinal text, so any change to these strings stops lookups of
        /// entries stored under the old text.
        /// </summary>
        public const string         AttributesKey             = @"___Rebex.Vfs_Attributes___";
        public const string         DateTimeInfoKey            = @"___Rebex.Vfs____DateTimeInfo";
        public const string         IsRootDirectoryKey            = @"___Rebex.Vfs___IsRootDirectory";
        public const string         MountContextKey            = @"___Rebex.MountContext";
        public const string         ItemInfoKey = @"___Rebex.OriginaFsToVfsAdapter_ItemInfoKey__";

        private const               string         DisplayName                          = @"VFS - Extended properties";
        [NotNull] private readonly  ConcurrentDictionary<string, object> properties = new ConcurrentDictionary<string, object>();

        public int Count => properties.Count;

        [NotNull]
        public ICollection<string> Keys => properties.Keys;

        [NotNull]
        public ICollection<object> Values => properties.Values;

        [CanBeNull]
        public object this[[NotNull] string key]
        {
            // Throws KeyNotFoundException when the key is absent; use TryGetValue or TryGet to
            // probe instead.
            get => properties[key];
            set => properties[key] = value;
        }

        public bool TryGetValue(string key, out object value)
        {
            return properties.TryGetValue(key, out value);
        }

        /// <summary>
        /// Yields KeyValuePair&lt;string, object&gt; entries, which may reflect writes made while
        /// enumeration is under way.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return properties.GetEnumerator();
        }

        public IEnumerator<KeyValuePair<string, object>> GetEntryEnumerator()
        {
            return properties.GetEnumerator();
        }

        public void Set([NotNull] string key, [CanBeNull] object value)
        {
            // Inserts or overwrites, the same result as the indexer setter.
            properties.AddOrUpdate(key, value, (existingKey, existingValue) => value);
        }

        public bool ContainsKey(string key)
        {
            return properties.ContainsKey(key);
        }

        public bool Remove(string key)
        {
            return properties.TryRemove(key, out var removed);
        }

        [NotNull]
        public Tuple<bool, object> TryGet([NotNull] string key)
        {
            object value;
            // On a miss the tuple holds false and null.
            return Tuple.Create(properties.TryGetValue(key, out value), value);
        }

        [Pure]
        [NotNull]
        public override string ToString()
        {
            // Returns a fixed label, not the stored entries.
            return DisplayName;
        }
    }
}
