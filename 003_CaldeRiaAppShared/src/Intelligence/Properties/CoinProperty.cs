/*
 * Pairs a CoinPropertyType with its display name through PropertyBase's constructor; the class
 * adds no members of its own.
 */
using CaldeRia.App.Shared.Intelligence.Filter;
using CaldeRia.App.Shared.Intelligence.MinerFilters.Properties;

namespace CaldeRia.App.Shared.Intelligence.Properties
{
    public class CoinProperty : PropertyBase<CoinPropertyType>
    {
        #region Constructors

        public CoinProperty(CoinPropertyType type, string name) : base(type, name)
        {
        }

        #endregion Constructors
    }
}
