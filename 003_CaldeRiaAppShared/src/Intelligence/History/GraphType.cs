/*
 * History graph kinds. Hashrate is the first member and therefore the default value.
 */
namespace CaldeRia.App.Shared.Intelligence.History
{
    public enum GraphType
    {
        Hashrate,
        Temperature,
        Power,
        RevenueBtc,
        ProfitBtc,
        RevenueCurrency,
        ProfitCurrency,
        OutsideTemperature,
        ExtraTemperature
    }
}
