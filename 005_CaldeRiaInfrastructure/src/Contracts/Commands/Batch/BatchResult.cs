/*
 * Pairs a batch request identifier with the per-miner results of that batch, for DataContract and
 * protobuf-net serialization.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using ProtoBuf;

namespace CaldeRia.Infrastructure.Contracts.Commands.Batch
{
    [DataContract]
    [ProtoContract]
    public class BatchResult
    {
        [DataMember]
        [ProtoMember(1)]
        public string RequestId { get; set; }

        [DataMember]
        [ProtoMember(2)]
        public List<BatchMinerResult> ResultList { get; set; }
    }
}
