/*
 * Lists the three coin properties (difficulty, exchange rate and network hashrate), each with a
 * localized name. The exchange rate name is composed of its label, the ApiNumberProperty marker,
 * its summary text and SatoshiAddendum.
 */
using System.Collections.Generic;
using CaldeRia.App.Shared.Intelligence.Filter;
using CaldeRia.Localization;

namespace CaldeRia.App.Shared.Intelligence.Properties
{
    public class CoinProperties : PropertiesBase<CoinProperty, CoinPropertyType, CoinProperties>
    {
        #region Constructors

        public CoinProperties()
        {
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Builds a new list on each call, in the order difficulty, exchange rate, network
        /// hashrate.
        /// </summary>
        protected override List<CoinProperty> GetList()
        {
            return new List<CoinProperty>
            {
                new CoinProperty(CoinPropertyType.Difficulty, Loc.GetString(LocKey.CoinPropertyTypeDifficulty)),
                new CoinProperty(CoinPropertyType.ExchangeRate, Loc.GetString(LocKey.CoinPropertyTypeExchangeRate) +
                                                                CommonConfig.ApiNumberProperty +
                                                                Loc.GetString(
                                                                    LocKey.CoinPropertyTypeExchangeRateSummary) +
                                                                CommonConfig.SatoshiAddendum),
                new CoinProperty(CoinPropertyType.NetworkHashrate,
                    Loc.GetString(LocKey.CoinPropertyTypeNetworkHashrate))
            };
        }

        /// <summary>
        /// Overridden to return false, opting this list out of the base class's sorting.
        /// </summary>
        protected override bool UseSorting()
        {
            return false;
        }

        #endregion Methods
    }
}
