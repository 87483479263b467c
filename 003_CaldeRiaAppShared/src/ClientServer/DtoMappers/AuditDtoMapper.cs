using CaldeRia.Infrastructure.Contracts.Audit;
using CaldeRia.ResourceAccess.Data.Audit;

namespace CaldeRia.App.Shared.ClientServer.DtoMappers
{
    public static class AuditDtoMapper
    {
        public static AuditRecordDto Create(AuditRecord record)
        {
            if (record == null)
            {
                return null;
            }
            return new AuditRecordDto { DateUtc = record.DateUtc, Category = record.Category, Action = record.Action, MinerId = record.MinerId, Data = record.Data };
        }
    }
}
