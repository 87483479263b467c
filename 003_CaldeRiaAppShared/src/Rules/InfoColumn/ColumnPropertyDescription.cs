/*
 * Adds a longer Description text to a column property. CreateProperty returns a plain
 * ColumnProperty that carries only the type and label, without the description.
 */
using CaldeRia.App.Shared.Settings.InfoColumn;

namespace CaldeRia.App.Shared.Rules.InfoColumn
{
    public class ColumnPropertyDescription : ColumnProperty
    {
        public ColumnPropertyDescription(MiningInfoType propertyType, string description, string label)
        {
            PropertyType = propertyType;
            Description = description;
            Label = label;
        }

        string _description;
        public string Description
        {
            get => _description;
            set => _description = value;
        }

        public ColumnProperty CreateProperty() => new ColumnProperty() { Label = Label, PropertyType = PropertyType };
    }
}
