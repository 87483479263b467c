/*
 * Binds a FilterPropertyType to its display name by handing both to PropertyBase; it adds nothing
 * of its own.
 */
using CaldeRia.App.Shared.Intelligence.Properties;
using CaldeRia.App.Shared.Settings.MinerFilters;

namespace CaldeRia.App.Shared.Intelligence.MinerFilters.Properties
{
    public class FilterProperty : PropertyBase<FilterPropertyType>
    {
        public FilterProperty(FilterPropertyType type, string name) : base(type, name)
        {
        }
    }
}
