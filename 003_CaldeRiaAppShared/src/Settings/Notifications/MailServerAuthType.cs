/*
 * Mail server auth modes: none, explicit or implicit, stored as 0 to 2.
 */
namespace CaldeRia.App.Shared.Settings.Notifications
{
    public enum MailServerAuthType
    {
        None = 0,
        Explicit = 1,
        Implicit = 2,
    }
}
