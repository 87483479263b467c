/*
 * Declares one parameterless Run method with no result for a utility thread.
 */
namespace CaldeRia.App.Shared.Application
{
    public interface IUtilityThread
    {
        void Run();
    }
}
