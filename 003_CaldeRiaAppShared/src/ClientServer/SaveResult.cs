/*
 * Outcomes of a save; Ok is value 0 and so the default SaveResult.
 */
namespace CaldeRia.App.Shared.ClientServer
{
    public enum SaveResult
    {
        Ok,
        Error,
        ConflictError,
        PermissionError
    }
}
