/*
 * Pool setup kinds: single coin, selected coin, or optional profit switching.
 */
namespace CaldeRia.App.Shared.Settings.Amazing
{
    public enum AmazingPoolType
    {
        SingleCoin = 0x00,
        SelectCoin = 0x01,
        ProfitOptionalSwitching = 0x02
    }
}
