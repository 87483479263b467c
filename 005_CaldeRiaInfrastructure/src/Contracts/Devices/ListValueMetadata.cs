/*
 * Metadata for a setting chosen from a list: the data type is always List, and List holds
 * display/value pairs. The three constructors build the pairs from an existing pair list, from two
 * parallel lists, or from a label-to-number dictionary; only the last two set DefaultValue.
 */
using GARVARO.Infrastructure;

namespace CaldeRia.Infrastructure.Contracts.Devices
{
    using System = global::System;
    public class ListValueMetadata : ValueMetadata
    {
        private StringPairList _list;

        public ListValueMetadata(StringPairList pairList) :
            base(DeviceSettingDataType.List)
        {
            Init(new StringPairList(pairList));
        }

        public ListValueMetadata(System.Collections.Generic.List<string> displayList, System.Collections.Generic.List<string> valueList, string defaultValue = null) : base(DeviceSettingDataType.List)
        {
            Init(new StringPairList(displayList, valueList));
            DefaultValue = defaultValue;
        }

        /// <summary>
        /// Each int becomes its string form; for example, Auto with -1 gives the pair (Auto, "-1").
        /// Init runs first so that List is not null while pairs are added.
        /// </summary>
        public ListValueMetadata(System.Collections.Generic.Dictionary<string, int> dict, string defaultValue = null) : base(DeviceSettingDataType.List)
        {
            Init(new StringPairList());

            foreach (var d in dict)
            {
                List.Add(new StringPair(d.Key, d.Value.ToString()));
            }
            
            DefaultValue = defaultValue;
        }

        public StringPairList List
        {
            get { return _list; }
        }

        private void Init(StringPairList list)
        {
            _list = list;
        }
    }
}
