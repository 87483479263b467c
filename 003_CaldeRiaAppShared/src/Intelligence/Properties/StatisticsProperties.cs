using System.Collections.Generic;
using CaldeRia.App.Shared.Intelligence.Filter;
using CaldeRia.App.Shared.Intelligence.MinerFilters.Properties;
using CaldeRia.Localization;

namespace CaldeRia.App.Shared.Intelligence.Properties
{
    /// <summary>
    /// The mining statistics a statistics trigger can compare.
    /// </summary>
    public class StatisticsProperties : PropertiesBase<StatisticsProperty, StatisticsPropertyType, StatisticsProperties>
    {
        protected override List<StatisticsProperty> GetList()
        {
            var list = new List<StatisticsProperty>();
            foreach (StatisticsPropertyType type in System.Enum.GetValues(typeof(StatisticsPropertyType)))
            {
                list.Add(new StatisticsProperty(type, Loc.GetString("StatisticsPropertyType." + type)));
            }
            return list;
        }
    }

    public class StatisticsProperty : PropertyBase<StatisticsPropertyType>
    {
        public StatisticsProperty(StatisticsPropertyType type, string name) : base(type, name)
        {
        }
    }
}
