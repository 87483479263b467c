/*
 * Lets scripts override a coin's difficulty, reward and BTC value by wrapping them in a
 * CoinPropertyUpdate and passing it to the coin store registered in ObjectContainer.
 */
using CaldeRia.Infrastructure.Components.Currency;
using CaldeRia.ScriptInterface;
using GARVARO.Infrastructure;

namespace CaldeRia.App.Shared.Intelligence.Scripting.Providers
{
    public class CoinStatProviderImpl : ICoinStatProvider
    {
        public CoinStatProviderImpl()
        {

        }

        public void SetProperties(string coinShortName, double difficulty, double reward, double valueBtc)
        {
            var coin = new CoinPropertyUpdate(coinShortName, difficulty, reward, valueBtc);
            ObjectContainer.Get<ICoinStore>().SetCoinProperties(coin);
        }
    }
}
