/*
 * Supplies the current CoinSettings to consumers through a single accessor.
 */
namespace CaldeRia.Infrastructure.Mining.Currency
{
    public interface ICoinSettingsProvider
    {
        CoinSettings GetCoinSettings();
    }
}
