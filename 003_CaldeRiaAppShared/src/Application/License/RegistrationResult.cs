/*
 * Lists registration outcomes: Success is 0, and values 1 to 6 name failure kinds, three from the
 * online check.
 */
namespace CaldeRia.App.Shared.Application.License
{
    public enum RegistrationResult
    {
        Success = 0,
        UnknownError = 1,
        ChecksumError = 2,
        BLCheckError = 3,
        OnlineCheckNotAcceptedError = 4,
        OnlineCheckConnectionPreventedError = 5,
        OnlineCheckSignatureError = 6
    }
}
