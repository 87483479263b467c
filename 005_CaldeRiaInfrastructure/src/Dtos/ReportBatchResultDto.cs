/*
 * Protobuf wrapper that carries one BatchResult as field 1 through a property over a private
 * field.
 */
namespace CaldeRia.Infrastructure.Dtos
{
    using Contracts.Commands.Batch;
    using ProtoBuf;

    [ProtoContract]
    public class ReportBatchResultDto
    {
        private BatchResult batchResult;

        public ReportBatchResultDto()
        { }

        [ProtoMember(1)]
        public BatchResult BatchResult
        {
            get => batchResult;
            set => batchResult = value;
        }
    }
}
