/*
 * Describes a batch request to change a cgminer configuration, holding credentials, hardware, the
 * config file path and a Properties string. CloneFrom creates a new instance, applies the
 * inherited Copy, then copies the five fields declared here.
 */
using System.Runtime.Serialization;
using CaldeRia.Infrastructure.Contracts.Settings;
using ProtoBuf;

namespace CaldeRia.Infrastructure.Contracts.Commands.Batch
{
	[DataContract]
	[ProtoContract]
	public class BatchCgminerConfigCommand : BatchMinerCommand
	{
		public BatchCgminerConfigCommand()
		{
			BatchMinerCommandType = BatchMinerCommandType.CgminerConfig;
		}

		[DataMember]
		[ProtoMember(1)]
		public string Username { get; set; }

		[DataMember]
		[ProtoMember(2)]
		public string Password { get; set; }

		[DataMember]
		[ProtoMember(3)]
		public AntminerHardware Hardware { get; set; }

		[DataMember]
		[ProtoMember(4)]
		public string CgMinerConfPath { get; set; }
		
		[DataMember]
		[ProtoMember(5)]
		public string Properties { get; set; }

		public override BatchMinerCommand CloneFrom()
		{
			var clone = new BatchCgminerConfigCommand();

			Copy(this, clone);
			CopyProperties(this, clone);

			return clone;
		}

		/// <summary>
		/// Strings are immutable, so assigning them gives the clone nothing it could alter in the
		/// source.
		/// </summary>
		private void CopyProperties(BatchCgminerConfigCommand a, BatchCgminerConfigCommand b)
		{
			b.Username = a.Username;
			b.Password = a.Password;
			b.Hardware = a.Hardware;
			b.CgMinerConfPath = a.CgMinerConfPath;
			b.Properties = a.Properties;
		}
	}
}
