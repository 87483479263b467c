/*
 * Coin property kinds. Difficulty, the first member, is the default value.
 */
namespace CaldeRia.App.Shared.Intelligence.Properties
{
    public enum CoinPropertyType
    {
        Difficulty,
        ExchangeRate,
        NetworkHashrate
    }
}
