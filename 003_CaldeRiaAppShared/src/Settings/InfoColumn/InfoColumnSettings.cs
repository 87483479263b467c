using System;
using CaldeRia.Infrastructure.Components;
using System.Collections.Generic;

namespace CaldeRia.App.Shared.Settings.InfoColumn
{
    [Serializable]
    public sealed class InfoColumnSettings : ConfigVersion
    {
        public InfoColumnType ColumnType;
        public List<ColumnProperty> ColumnList = new List<ColumnProperty>();

        public InfoColumnSettings Clone()
        {
            InfoColumnSettings clone = (InfoColumnSettings)this.MemberwiseClone();
            clone.ColumnList = new List<ColumnProperty>(this.ColumnList);
            return clone;
        }
    }
}
