/*
 * A contract with one PossibleRun call that takes no parameters and returns nothing.
 */
namespace CaldeRia.App.Shared.Asic
{
    public interface IAsicAutoProperties
    {
        void PossibleRun();
    }
}
