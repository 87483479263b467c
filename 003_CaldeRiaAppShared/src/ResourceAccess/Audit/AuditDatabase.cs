using CaldeRia.App.Shared;

namespace CaldeRia.ResourceAccess.Data.Audit
{
    /// <summary>
    /// The audit store's fixed identities.
    /// </summary>
    public static class AuditDatabase
    {
        /// <summary>
        /// User id under which the program itself (rules, timers) records its actions.
        /// </summary>
        public const int SystemId = AppConstants.Security.SystemID;
    }
}
