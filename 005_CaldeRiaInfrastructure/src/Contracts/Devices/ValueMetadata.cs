/*
 * Describes a setting's value type, optional numeric range and default. Min and max are -1 when
 * not given. DataType can be set only here or by a subclass, and DefaultValue stays null unless
 * assigned.
 */
namespace CaldeRia.Infrastructure.Contracts.Devices
{
    public class ValueMetadata
    {
        private DeviceSettingDataType _dataType;
        private string _defaultValue;
        private int _minValue;
        private int _maxValue;

        public ValueMetadata(DeviceSettingDataType dataType, int minValue = -1, int maxValue = -1)
        {
            DataType = dataType;
            MinValue = minValue;
            MaxValue = maxValue;
        }

        public DeviceSettingDataType DataType
        {
            get => _dataType;
            protected set => _dataType = value;
        }
                
        public string DefaultValue
        {
            get => _defaultValue;
            set => _defaultValue = value;
        }

        public int MinValue
        {
            get => _minValue;
            set => _minValue = value;
        }

        public int MaxValue
        {
            get => _maxValue;
            set => _maxValue = value;
        }
    }
}
