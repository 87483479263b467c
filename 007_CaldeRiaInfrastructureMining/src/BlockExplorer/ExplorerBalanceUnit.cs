/*
 * Lists the units in which a block explorer balance value can be expressed.
 */
namespace CaldeRia.Infrastructure.Mining.BlockExplorer
{
    public enum ExplorerBalanceUnit
    {
        Standard,
        Satoshi,
        E6,
        E7,
        E9,
        E12,
        E18,
        E24,
        E27,
    }
}
