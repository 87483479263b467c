using System;
using System.Collections.Generic;

namespace GARVARO.Infrastructure
{
    [Serializable]
    public class StringPair
    {
        public StringPair()
        {
        }

        public StringPair(string key, string value)
        {
            Key = key;
            Value = value;
        }

        public string Key { get; set; }

        public string Value { get; set; }
    }

    /// <summary> Ordered key and value pairs, stored in the settings files. </summary>
    [Serializable]
    public class StringPairList : List<StringPair>
    {
        public StringPairList()
        {
        }

        public StringPairList(IEnumerable<StringPair> pairs)
        {
            foreach (var pair in pairs) Add(pair.Key, pair.Value);
        }

        /// <summary> Pairs the two lists item by item, the first giving the keys. </summary>
        public StringPairList(List<string> keys, List<string> values)
        {
            for (int i = 0; i < keys.Count && i < values.Count; i++) Add(keys[i], values[i]);
        }

        public void Add(string key, string value)
        {
            Add(new StringPair(key, value));
        }

        /// <summary> The value of the first pair with this key, or null. </summary>
        public string FindByKey(string key)
        {
            return Find(p => p.Key == key)?.Value;
        }

        public StringPairList Clone()
        {
            return new StringPairList(this);
        }
    }
}
