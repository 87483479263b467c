/*
 * Holds currency display options: a symbol, a prefix flag and a flag for using decimals.
 */
namespace CaldeRia.Infrastructure.Cloud.WebModels.Settings
{
    // ReSharper disable once ClassNeverInstantiated.Global
    public class CoinSettingsModel
    {
        #region Constructors

        public CoinSettingsModel()
        {
            // Decimals default to on, while CurrencyIsPrefix stays false and CurrencySymbol stays
            // null until set.
            this.CurrencyUseDecimals = true;
        }

        #endregion Constructors

        #region Properties

        // ReSharper disable UnusedAutoPropertyAccessor.Global

        public string CurrencySymbol { get; set; }

        public bool CurrencyIsPrefix { get; set; }

        public bool CurrencyUseDecimals { get; set; }

        // ReSharper restore UnusedAutoPropertyAccessor.Global

        #endregion Properties
    }
}
