/*
 * Holds two sets of green, orange and red limits, one plain and one with the Chip suffix, plus a
 * UseChipTemp flag.
 */
namespace CaldeRia.Infrastructure.Cloud.WebModels.Settings
{
    // ReSharper disable once ClassNeverInstantiated.Global
    public class TemperatureSettingsModel
    {
        #region Properties

        // ReSharper disable UnusedAutoPropertyAccessor.Global

        public int GreenLimit { get; set; }

        /// <summary>
        /// Nothing here checks that the limits are in order, and all of them read 0 unless
        /// assigned.
        /// </summary>
        public int OrangeLimit { get; set; }

        public int RedLimit { get; set; }

        public int GreenLimitChip { get; set; }

        public int OrangeLimitChip { get; set; }

        public int RedLimitChip { get; set; }

        public bool UseChipTemp { get; set; }

        // ReSharper restore UnusedAutoPropertyAccessor.Global

        #endregion Properties
    }
}
