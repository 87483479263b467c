/*
 * Declares the UI update contract: asking the user whether to update, and a combined check-and-run
 * call.
 */
namespace CaldeRia.App.Shared.Application
{
    public interface IUiUpdateManager
    {
        bool AskToUpdate();

        void CheckAndRun();
    }
}
