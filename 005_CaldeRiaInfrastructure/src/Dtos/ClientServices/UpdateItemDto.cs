namespace CaldeRia.Infrastructure.Dtos.ClientServices
{
    using CaldeRia.Infrastructure.Contracts.Audit;

    using ProtoBuf;

    /// <summary>
    /// One configuration item sent by a client: its type name and its XML, with the audit record of
    /// the change; the server may send the saved item back in Data.
    /// </summary>
    [ProtoContract()]
    public sealed class UpdateItemDto
    {
        [ProtoMember(1)]
        public AuditRecordDto AuditRecord { get; set; }

        [ProtoMember(2)]
        public string Type { get; set; }

        [ProtoMember(3)]
        public string Data { get; set; }
    }
}
