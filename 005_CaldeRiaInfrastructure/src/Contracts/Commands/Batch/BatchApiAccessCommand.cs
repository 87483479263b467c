/*
 * Describes a batch request that carries credentials, Antminer hardware, an IP rule flag and
 * string, a cgminer config path and a restart flag, each serializable through both DataContract
 * and protobuf attributes. CloneFrom builds a fresh instance, runs the inherited Copy on it, and
 * then runs CopyProperties for the fields declared here.
 */
using System.Runtime.Serialization;
using CaldeRia.Infrastructure.Contracts.Settings;
using ProtoBuf;

namespace CaldeRia.Infrastructure.Contracts.Commands.Batch
{
	[DataContract]
	[ProtoContract]
	public class BatchApiAccessCommand : BatchMinerCommand
	{
		/// <summary>
		/// Sets the command kind, so an instance created by CloneFrom already holds ApiAccess
		/// before Copy runs on it.
		/// </summary>
		public BatchApiAccessCommand()
		{
			BatchMinerCommandType = BatchMinerCommandType.ApiAccess;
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
		public bool UseSpecificIp { get; set; }

		[DataMember]
		[ProtoMember(5)]
		public string IpAddressRule { get; set; }

		[DataMember]
		[ProtoMember(6)]
		public string CgMinerConfPath { get; set; }

		[DataMember]
		[ProtoMember(7)]
		public bool SkipRestart { get; set; }

		public override BatchMinerCommand CloneFrom()
		{
			var clone = new BatchApiAccessCommand();

			Copy(this, clone);
			CopyProperties(this, clone);

			return clone;
		}

		private void CopyProperties(BatchApiAccessCommand a, BatchApiAccessCommand b)
		{
			b.Username = a.Username;
			b.Password = a.Password;
			b.Hardware = a.Hardware;
			b.UseSpecificIp = a.UseSpecificIp;
			b.IpAddressRule = a.IpAddressRule;
			b.CgMinerConfPath = a.CgMinerConfPath;
			b.SkipRestart = a.SkipRestart;
		}
	}
}
