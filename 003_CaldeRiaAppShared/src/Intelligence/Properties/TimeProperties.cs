using System.Collections.Generic;
using CaldeRia.App.Shared.Intelligence.Filter;
using CaldeRia.App.Shared.Intelligence.MinerFilters.Properties;
using CaldeRia.Localization;

namespace CaldeRia.App.Shared.Intelligence.Properties
{
    /// <summary>
    /// The points in the past a statistics trigger can look at, each with its age in seconds.
    /// </summary>
    public class TimeProperties : PropertiesBase<TimeProperty, TimePropertyType, TimeProperties>
    {
        protected override List<TimeProperty> GetList()
        {
            return new List<TimeProperty>
            {
                new TimeProperty(TimePropertyType.Current, Loc.GetString("TimePropertyType.Current"), 0),
                new TimeProperty(TimePropertyType.FiveSecsAgo, Loc.GetString("TimePropertyType.FiveSecsAgo"), 5),
                new TimeProperty(TimePropertyType.OneMinAgo, Loc.GetString("TimePropertyType.OneMinAgo"), 60),
                new TimeProperty(TimePropertyType.TwoMinAgo, Loc.GetString("TimePropertyType.TwoMinAgo"), 2 * 60),
                new TimeProperty(TimePropertyType.ThreeMinAgo, Loc.GetString("TimePropertyType.ThreeMinAgo"), 3 * 60),
                new TimeProperty(TimePropertyType.FourMinAgo, Loc.GetString("TimePropertyType.FourMinAgo"), 4 * 60),
                new TimeProperty(TimePropertyType.FiveMinAgo, Loc.GetString("TimePropertyType.FiveMinAgo"), 5 * 60),
                new TimeProperty(TimePropertyType.SixMinAgo, Loc.GetString("TimePropertyType.SixMinAgo"), 6 * 60),
                new TimeProperty(TimePropertyType.EightMinAgo, Loc.GetString("TimePropertyType.EightMinAgo"), 8 * 60),
                new TimeProperty(TimePropertyType.TenMinAgo, Loc.GetString("TimePropertyType.TenMinAgo"), 10 * 60),
                new TimeProperty(TimePropertyType.MinAgo12, Loc.GetString("TimePropertyType.MinAgo12"), 12 * 60),
                new TimeProperty(TimePropertyType.MinAgo14, Loc.GetString("TimePropertyType.MinAgo14"), 14 * 60),
                new TimeProperty(TimePropertyType.MinAgo16, Loc.GetString("TimePropertyType.MinAgo16"), 16 * 60),
                new TimeProperty(TimePropertyType.MinAgo18, Loc.GetString("TimePropertyType.MinAgo18"), 18 * 60),
                new TimeProperty(TimePropertyType.MinAgo20, Loc.GetString("TimePropertyType.MinAgo20"), 20 * 60),
            };
        }

        /// <summary>
        /// Kept from the newest to the oldest point rather than by name.
        /// </summary>
        protected override bool UseSorting()
        {
            return false;
        }
    }

    public class TimeProperty : PropertyBase<TimePropertyType>
    {
        public TimeProperty(TimePropertyType type, string name, int seconds) : base(type, name)
        {
            this.Seconds = seconds;
        }

        /// <summary>
        /// How many seconds before now the value is taken.
        /// </summary>
        public int Seconds { get; }
    }
}
