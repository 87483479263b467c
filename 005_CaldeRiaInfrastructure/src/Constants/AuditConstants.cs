/*
 * Two fixed integer caps shared as static read-only values: 1000 and 100.
 */
namespace CaldeRia.Infrastructure.Constants
{
    public static class AuditConstants
    {
        public static readonly int MaxGetAudit         = 1000;
        public static readonly int MaxGetAuditForMiner = 100;
    }
}
