/*
 * Wraps a classic pool command for batch execution, holding only the PoolCommandType and PoolId.
 * CloneFrom copies both after the inherited Copy.
 */
using System.Runtime.Serialization;
using ProtoBuf;

namespace CaldeRia.Infrastructure.Contracts.Commands.Batch
{
	[DataContract]
	[ProtoContract]
	public class BatchClassicPoolCommand : BatchMinerCommand
	{
		public BatchClassicPoolCommand()
		{
			BatchMinerCommandType = BatchMinerCommandType.ClassicPoolCommand;
		}

		[DataMember]
		[ProtoMember(1)]
		public PoolCommandType PoolCommandType { get; set; }

		/// <summary>
		/// Protobuf tags 1 and 2 identify these fields on the wire. Renumbering them breaks reading
		/// data written with the old numbers.
		/// </summary>
		[DataMember]
		[ProtoMember(2)]
		public int PoolId { get; set; }

		public override BatchMinerCommand CloneFrom()
		{
			var clone = new BatchClassicPoolCommand();

			Copy(this, clone);
			CopyProperties(this, clone);

			return clone;
		}

		private void CopyProperties(BatchClassicPoolCommand a, BatchClassicPoolCommand b)
		{
			b.PoolCommandType = a.PoolCommandType;
			b.PoolId = a.PoolId;
		}
	}
}
