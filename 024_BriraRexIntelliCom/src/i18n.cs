namespace BriraRex.IntelliCom
{
    /// <summary>
    /// Texts of the library's log lines.
    /// </summary>
    internal static class i18n
    {
        public const string FAILED_SEND_SERVICE_UNAVAILABLE = "Failed to send, service unavailable: ";
    }
}
