namespace CaldeRia.Infrastructure.Cloud.Impl
{
    /// <summary>
    /// Values shared by the web models.
    /// </summary>
    public static class WM_Helper_Data
    {
        /// <summary>
        /// Shown in place of a revenue or profit that cannot be worked out.
        /// </summary>
        public const string NotAvailableString = "N/A";
    }
}
