/*
 * Names three kinds of clocking manager, numbered 0 to 2 in declaration order.
 */
namespace CaldeRia.Infrastructure.Contracts.Clocking
{
    public enum ClockingManagerType
    {
        AfterBurner,
        CaldeRia,
        CaldeRiaAdmin,
    }
}
