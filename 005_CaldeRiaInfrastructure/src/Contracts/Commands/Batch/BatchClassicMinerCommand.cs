/*
 * Wraps a single classic miner command for batch execution: the MinerCommandType, the target
 * MinerId, a TriggeredByRule flag and two string parameters. CloneFrom pairs the inherited Copy
 * with CopyProperties.
 */
using System.Runtime.Serialization;
using ProtoBuf;

namespace CaldeRia.Infrastructure.Contracts.Commands.Batch
{
	[DataContract]
	[ProtoContract]
	public class BatchClassicMinerCommand : BatchMinerCommand
	{
		public BatchClassicMinerCommand()
		{
			BatchMinerCommandType = BatchMinerCommandType.ClassicMinerCommand;
		}

		[DataMember]
		[ProtoMember(1)]
		public MinerCommandType MinerCommandType { get; set; }

		[DataMember]
		[ProtoMember(2)]
		public int MinerId { get; set; }

		/// <summary>
		/// A plain flag carried through serialization and cloning; nothing in this class reads it.
		/// </summary>
		[DataMember]
		[ProtoMember(3)]
		public bool TriggeredByRule { get; set; }

		[DataMember]
		[ProtoMember(4)]
		public string Parameter { get; set; }

		[DataMember]
		[ProtoMember(5)]
		public string Parameter2 { get; set; }

		public override BatchMinerCommand CloneFrom()
		{
			var clone = new BatchClassicMinerCommand();

			Copy(this, clone);
			CopyProperties(this, clone);

			return clone;
		}

		private void CopyProperties(BatchClassicMinerCommand a, BatchClassicMinerCommand b)
		{
			b.MinerCommandType = a.MinerCommandType;
			b.MinerId = a.MinerId;
			b.TriggeredByRule = a.TriggeredByRule;
			b.Parameter = a.Parameter;
			b.Parameter2 = a.Parameter2;
		}
	}
}
