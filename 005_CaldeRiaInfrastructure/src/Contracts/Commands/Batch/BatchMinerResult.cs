/*
 * Reports the outcome of one batch command on one miner: the host name, a ResultCode, a Data
 * string, the command kind and the miner id, serializable via DataContract and protobuf.
 */
using System.Runtime.Serialization;
using ProtoBuf;

namespace CaldeRia.Infrastructure.Contracts.Commands.Batch
{
	[DataContract]
	[ProtoContract]
	public class BatchMinerResult
	{
		[DataMember]
		[ProtoMember(1)]
		public string Hostname { get; set; }

		[DataMember]
		[ProtoMember(2)]
		public ResultCode ResultCode { get; set; }

		[DataMember]
		[ProtoMember(3)]
		public string Data { get; set; }
		
		[DataMember]
		[ProtoMember(4)]
		public BatchMinerCommandType BatchMinerCommandType { get; set; }

		[DataMember]
		[ProtoMember(5)]
		public int MinerId { get; set; }
	}
}
