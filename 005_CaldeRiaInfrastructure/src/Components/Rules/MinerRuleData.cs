/*
 * Stores rule variables as string name/value pairs in a SerializableDictionary, versioned through
 * ConfigVersion and serialized with protobuf-net. Names are folded to lower case and trimmed on
 * each read, write and removal, so "Count " and "count" address the same entry. Most members take
 * a private lock object. C# locks are re-entrant on the same thread, so SetFromList and
 * ChangeByOne can call other locked members while they hold it.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using GARVARO.Infrastructure;
using ProtoBuf;

namespace CaldeRia.Infrastructure.Components.Rules
{
    [ProtoContract]
    [Serializable]
    public class MinerRuleData : ConfigVersion
    {
        /// <summary>
        /// Not a protobuf member, so it is not part of the serialized data.
        /// </summary>
        private object lockObj = new object();

        public MinerRuleData()
        {
            Variables = new SerializableDictionary<string, string>();
        }

        [ProtoMember(1)]
        public SerializableDictionary<string, string> Variables { get; set; }

        public MinerRuleData Clone()
        {
            // The clone gets its own dictionary and the same Version, so later changes to either
            // copy do not show in the other.
            MinerRuleData result = new MinerRuleData() { Version = Version };

            lock (lockObj)
            {
                result.Variables = new SerializableDictionary<string, string>();
                foreach (var d in Variables)
                {
                    result.Variables.TryAdd(d.Key, d.Value);
                }
            }

            return result;
        }

        public void ResetAll()
        {
            lock (lockObj)
            {
                Variables.Clear();
            }
        }

        private string GetEffectiveVariableName(string variableName)
        {
            // ToLower uses the current culture; a null name throws a NullReferenceException.
            return variableName.ToLower().Trim();
        }

        /// <summary>
        /// An absent or empty value is replaced by fallbackValue when one is given; otherwise the
        /// result is null for an absent name or empty for an empty value.
        /// </summary>
        public string GetValue(string variableName, string fallbackValue = null)
        {
            lock (lockObj)
            {
                variableName = GetEffectiveVariableName(variableName);
                string rawValue = null;
                Variables.TryGetValue(variableName, out rawValue);
                if (string.IsNullOrEmpty(rawValue) && fallbackValue != null)
                {
                    rawValue = fallbackValue;
                }
                return rawValue;
            }
        }

        public StringPairList GetAsList()
        {
            lock (lockObj)
            {
                StringPairList result = new StringPairList();

                foreach (var d in Variables)
                {
                    result.Add(d.Key, d.Value);
                }

                return result;
            }
        }

        public void SetFromList(StringPairList list)
        {
            lock (lockObj)
            {
                // The reset and the refill happen under one lock, so other threads never see a
                // half-filled set. If two names in the list fold to the same key, the last value
                // wins.
                ResetAll();
                foreach (var v in list)
                {
                    SetValue(v.Key, v.Value);
                }
            }
        }

        /// <summary>
        /// The name is folded the same way as in SetValue, so a mixed-case or padded name matches
        /// its stored key.
        /// </summary>
        public void RemoveVariable(string variableName)
        {
            lock (lockObj)
            {
                variableName = GetEffectiveVariableName(variableName);
                if (Variables.ContainsKey(variableName))
                {
                    string value;
                    Variables.TryRemove(variableName, out value);
                }
            }
        }

        public void SetValue(string variableName, string value)
        {
            lock (lockObj)
            {
                variableName = GetEffectiveVariableName(variableName);
                Variables[variableName] = value;
            }
        }

        public void IncrementByOne(string variableName)
        {
            ChangeByOne(variableName, 1);
        }

        public void DecrementByOne(string variableName)
        {
            ChangeByOne(variableName, -1);
        }

        /// <summary>
        /// Reading and writing happen under one re-entrant lock, so concurrent changes are not
        /// lost. A missing or non-numeric value starts from 0, so the first increment stores "1".
        /// </summary>
        public void ChangeByOne(string variableName, int change)
        {
            lock (lockObj)
            {
                string variableValue = GetValue(variableName);
                long value = change;
                long tmpValue;
                if (long.TryParse(variableValue, out tmpValue))
                {
                    value = tmpValue + change;
                }

                SetValue(variableName, value.ToString());
            }
        }

        /// <summary>
        /// Removes every variable whose stored key is not in activeSet. Keys are stored folded, so
        /// activeSet entries must be lower-case and trimmed for a variable to be kept. Keys are
        /// gathered first and removed in a second pass so the dictionary is not changed while it is
        /// being enumerated.
        /// </summary>
        public void Cleanup(HashSet<string> activeSet)
        {
            List<string> toDelete = new List<string>();
            foreach (var d in Variables)
            {
                if (!activeSet.Contains(d.Key))
                {
                    toDelete.Add(d.Key);
                }
            }

            foreach (var td in toDelete)
            {
                string value;
                Variables.TryRemove(td, out value);
            }
        }
    }
}
