/*
 * Stores one setting's values as strings keyed by device ID, together with the apply mode; key -1
 * (AllDeviceId) holds the value for all devices. DeviceProfile keeps one of these per setting name
 * and clones each one when the profile is copied.
 */
using GARVARO.Infrastructure;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace CaldeRia.Infrastructure.Contracts.Devices
{
    using System = global::System;
    [DataContract]
    [System.Serializable]
    public class DeviceSettingValues
    {
        /// <summary>
        /// Key used for the value that applies to every device; GetDeviceIDs leaves it out.
        /// </summary>
        public const int AllDeviceId = -1;

        public DeviceSettingValues()
        {
            DeviceValues = new SerializablePrimitiveDictionary();
        }

        public DeviceSettingApplyMode ApplyMode { get; set; }
        public SerializablePrimitiveDictionary DeviceValues { get; set; }

        public static DeviceSettingValues CreateForAllDevices(string value)
        {
            return new DeviceSettingValues() { ApplyMode = DeviceSettingApplyMode.All, DeviceValues = new SerializablePrimitiveDictionary() { { AllDeviceId, value } } };
        }

        /// <summary>
        /// There is no fallback: a device without its own entry gets null even when the -1 entry
        /// exists.
        /// </summary>
        public string GetValue(int deviceId)
        {
            if (DeviceValues.ContainsKey(deviceId))
                return DeviceValues[deviceId];
            return null;
        }

        /// <summary>
        /// For example, keys -1, 0 and 2 give [0, 2].
        /// </summary>
        public List<int> GetDeviceIDs()
        {
            List<int> deviceIDs = new List<int>();
            foreach (var kv in DeviceValues)
            {
                if (kv.Key != DeviceSettingValues.AllDeviceId)
                {
                    deviceIDs.Add(kv.Key);
                }
            }
            return deviceIDs;
        }

        /// <summary>
        /// Entries go one by one into a new dictionary, so a later change to either object's
        /// dictionary does not affect the other.
        /// </summary>
        public DeviceSettingValues Clone()
        {
            var that = new DeviceSettingValues();
            that.ApplyMode = this.ApplyMode;
            foreach (var kv in this.DeviceValues)
            {
                that.DeviceValues.Add(kv.Key, kv.Value);
            }            
            return that;
        }
    }
}
