/*
 * A contract with one Run method that takes no arguments and returns nothing.
 */
namespace CaldeRia.App.Shared.Asic
{
    public interface IAntminerPrivilegedMonitor
    {
        void Run();
    }
}
