/*
 * Holds an on/off switch, a list of integer filter entries and a user-defined string, all
 * serialized with protobuf.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using GARVARO.Infrastructure;
using ProtoBuf;

namespace CaldeRia.Infrastructure.Components.Exchange
{
    [Serializable]
    [ProtoContract]
    public class ExchangeFilter
    {
        [DefaultValue(false)]
        [ProtoMember(1)]
        public bool Enabled { get; set; }
        
        [ProtoMember(2)]
        public List<int> FilterList { get; set; } = new List<int>();

        [ProtoMember(3)]
        public string UserDefined { get; set; }

        /// <summary>
        /// The copy starts with its own empty list from the property initializer, which CloneHelper
        /// then fills from this filter's entries, so the two filters never share one list.
        /// </summary>
        public ExchangeFilter Clone()
        {
            var ccopy = new ExchangeFilter();
            ccopy.Enabled = Enabled;
            ccopy.UserDefined = UserDefined;
            CloneHelper.CopyFromPrimitiveList(FilterList, ccopy.FilterList);
            return ccopy;
        }
    }
}
