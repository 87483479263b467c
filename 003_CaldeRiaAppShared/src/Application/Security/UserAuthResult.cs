/*
 * Lists the outcomes of a user authentication attempt; InvalidUser is declared first, so it is
 * value 0 and the default.
 */
namespace CaldeRia.App.Shared.Application.Security
{
    [System.Serializable]
    public enum UserAuthResult
    {
        InvalidUser,
        InvalidPassword,
        RequireMorePrivileges,
        Failure,
        Success,
        ConnectFailure,
        VersionNotSupported
    }
}
