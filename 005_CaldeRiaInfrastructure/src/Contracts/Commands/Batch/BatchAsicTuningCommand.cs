/*
 * Describes a batch tuning request that carries credentials plus optional tuning settings for
 * three hardware families, each field serialized under DataContract and a protobuf tag.
 */
using System.Runtime.Serialization;
using CaldeRia.Infrastructure.Contracts.ASIC.AsicTuning;
using ProtoBuf;

namespace CaldeRia.Infrastructure.Contracts.Commands.Batch
{
	[DataContract]
	[ProtoContract]
	public class BatchAsicTuningCommand : BatchMinerCommand
	{
		public BatchAsicTuningCommand()
		{
			BatchMinerCommandType = BatchMinerCommandType.AsicTuning;
		}

		[DataMember]
		[ProtoMember(1)]
		public string Username { get; set; }

		[DataMember]
		[ProtoMember(2)]
		public string Password { get; set; }

		[DataMember]
		[ProtoMember(3)]
		public InnosiliconTuning InnosiliconTuning { get; set; }

		[DataMember]
		[ProtoMember(4)]
		public AuradineTuning AuradineTuning { get; set; }

		[DataMember]
		[ProtoMember(5)]
		public BosTuning BosTuning { get; set; }

		public override BatchMinerCommand CloneFrom()
		{
			var clone = new BatchAsicTuningCommand();

			Copy(this, clone);
			CopyProperties(this, clone);

			return clone;
		}

		private void CopyProperties(BatchAsicTuningCommand a, BatchAsicTuningCommand b)
		{
			b.Username = a.Username;
			b.Password = a.Password;
			// The tuning objects are cloned through their own CloneFrom rather than assigned. The
			// null-conditional call leaves a missing one null in the clone instead of throwing.
			b.InnosiliconTuning = a.InnosiliconTuning?.CloneFrom();
			b.AuradineTuning = a.AuradineTuning?.CloneFrom();
			b.BosTuning = a.BosTuning?.CloneFrom();
		}
	}
}
