using System;

namespace CaldeRia.App.Shared.Settings.InfoColumn
{
    /// <summary>
    /// One stored info column: which value it shows and the label put before it.
    /// </summary>
    [Serializable]
    public class ColumnProperty
    {
        public ColumnProperty()
        {
        }

        public ColumnProperty(MiningInfoType propertyType)
        {
            PropertyType = propertyType;
        }

        public MiningInfoType PropertyType { get; set; }

        public string Label { get; set; }
    }
}
