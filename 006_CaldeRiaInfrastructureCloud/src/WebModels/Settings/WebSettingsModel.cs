/*
 * Bundles coin, temperature and UI settings with a list of miner tags into one object.
 */
using System.Collections.Generic;

namespace CaldeRia.Infrastructure.Cloud.WebModels.Settings
{
    // ReSharper disable once ClassNeverInstantiated.Global
    public class WebSettingsModel
    {
        #region Constructors

        public WebSettingsModel()
        {
            // Each section is created up front, so a new instance has no null parts and carries
            // the defaults those constructors set, such as decimals and the group-total flag
            // turned on. The public setters can still replace any section.
            this.CoinSettings = new CoinSettingsModel();
            this.TempSettings = new TemperatureSettingsModel();
            this.UiSettings = new UiSettingsModel();
            this.Tags = new List<MinerTagModel>();
        }

        #endregion Constructors

        #region Properties

        // ReSharper disable UnusedAutoPropertyAccessor.Global

        public CoinSettingsModel CoinSettings { get; set; }

        public TemperatureSettingsModel TempSettings { get; set; }

        public UiSettingsModel UiSettings { get; set; }

        public List<MinerTagModel> Tags { get; set; }

        // ReSharper restore UnusedAutoPropertyAccessor.Global

        #endregion Properties
    }
}
