namespace CaldeRia.App.Shared.Settings.Web
{
    /// <summary>
    /// How the built-in web server asks for credentials.
    /// </summary>
    public enum AuthType
    {
        None,
        Basic,
        BasicSecureTokenApi
    }
}
