/*
 * Holds display options for miner groups: whether a group total is shown, whether hashing miners
 * are included, the summary display mode, and whether disabled miners are counted.
 */
using CaldeRia.Infrastructure.Entities.Settings;

namespace CaldeRia.Infrastructure.Cloud.WebModels.Settings
{
    // ReSharper disable once ClassNeverInstantiated.Global
    public class UiSettingsModel
    {
        #region Constructors

        public UiSettingsModel()
        {
            // Two flags default to true. GroupIncludeHashingMiners stays false, and
            // GroupSummaryDisplay takes the zero value of its enum until set.
            this.ShowGroupTotal = true;
            this.CountDisabledMiners = true;
        }

        #endregion Constructors

        #region Properties

        // ReSharper disable UnusedAutoPropertyAccessor.Global

        public bool ShowGroupTotal { get; set; }

        public bool GroupIncludeHashingMiners { get; set; }

        public MinerGroupSummaryDisplay GroupSummaryDisplay { get; set; }

        public bool CountDisabledMiners { get; set; }

        // ReSharper restore UnusedAutoPropertyAccessor.Global

        #endregion Properties
    }
}
