using CaldeRia.App.Shared.Settings;
using CaldeRia.Infrastructure.Mining.Currency;
using GARVARO.Infrastructure;

namespace CaldeRia.App.Shared.Coins
{
    /// <summary>
    /// The coin settings of the loaded configuration.
    /// </summary>
    public class CoinSettingsProvider : ICoinSettingsProvider
    {
        public CoinSettings GetCoinSettings()
        {
            return ObjectContainer.Get<ConfigData>().CoinSettings;
        }
    }
}
