/*
 * Protobuf message for one miner error: a numeric code, display text and an importance flag.
 */
using ProtoBuf;

namespace CaldeRia.Infrastructure.Contracts.Status
{
    [ProtoContract(ImplicitFields = ImplicitFields.AllPublic)]
    public class MinerError
    {
        public int Code { get; set; }

        public string Display { get; set; }

        public bool IsImportant { get; set; }
    }
}
