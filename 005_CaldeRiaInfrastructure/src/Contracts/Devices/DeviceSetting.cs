/*
 * Describes one configurable device setting: its display label, the profile engine it belongs to,
 * its DeviceSettingName key, whether it is set per device, and the ValueMetadata that gives its
 * type, limits and default. DeviceSettings builds its catalogue from these.
 */
using System;

namespace CaldeRia.Infrastructure.Contracts.Devices
{
    public class DeviceSetting
    {
        private string _displayName;
        private DeviceSettingName _name;
        private bool _perDevice;
        private ValueMetadata _valueMetadata;
        private ProfileEngine _profileEngine;

        public DeviceSetting(string displayName, ProfileEngine profileEngine, DeviceSettingName name, bool perDevice, ValueMetadata valueMetadata)
        {
            DisplayName = displayName;
            ProfileEngine = profileEngine;
            Name = name;
            PerDevice = perDevice;
            ValueMetadata = valueMetadata;
        }

        public string DisplayName
        {
            get => _displayName;
            set => _displayName = value;
        }

        public DeviceSettingName Name
        {
            get => _name;
            set => _name = value;
        }

        public bool PerDevice
        {
            get => _perDevice;
            set => _perDevice = value;
        }

        public ValueMetadata ValueMetadata
        {
            get => _valueMetadata;
            set => _valueMetadata = value;
        }

        public ProfileEngine ProfileEngine
        {
            get => _profileEngine;
            set => _profileEngine = value;
        }

        /// <summary>
        /// True for the Number, Percent and String types and false for any other type, such as Bool
        /// or List; it throws if ValueMetadata is null.
        /// </summary>
        public bool IsDataTypeText()
        {
            return (this.ValueMetadata.DataType == DeviceSettingDataType.Number ||
                this.ValueMetadata.DataType == DeviceSettingDataType.Percent ||
                this.ValueMetadata.DataType == DeviceSettingDataType.String);
        }
    }
}
