/*
 * Describes a batch request to change a miner's web password, carrying Username, Password,
 * NewPassword and hardware, and implementing ICommandCredentials. Cloning follows the other batch
 * commands: a new instance, the inherited Copy, then CopyProperties.
 */
using System.Runtime.Serialization;
using CaldeRia.Infrastructure.Contracts.Settings;
using ProtoBuf;

namespace CaldeRia.Infrastructure.Contracts.Commands.Batch
{
	[DataContract]
	[ProtoContract]
	public class BatchChangeWebPasswordCommand : BatchMinerCommand, ICommandCredentials
	{
		public BatchChangeWebPasswordCommand()
		{
			BatchMinerCommandType = BatchMinerCommandType.ChangeWebPassword;
		}

		[DataMember]
		[ProtoMember(1)]
		public string Username { get; set; }

		[DataMember]
		[ProtoMember(2)]
		public string Password { get; set; }

		[DataMember]
		[ProtoMember(3)]
		public string NewPassword { get; set; }

		[DataMember]
		[ProtoMember(4)]
		public AntminerHardware Hardware { get; set; }

		public override BatchMinerCommand CloneFrom()
		{
			var clone = new BatchChangeWebPasswordCommand();

			Copy(this, clone);
			CopyProperties(this, clone);

			return clone;
		}

		/// <summary>
		/// Lists every property declared in this class. A property added later must also be added
		/// here, or clones will hold its default.
		/// </summary>
		private void CopyProperties(BatchChangeWebPasswordCommand a, BatchChangeWebPasswordCommand b)
		{
			b.Username = a.Username;
			b.Password = a.Password;
			b.NewPassword = a.NewPassword;
			b.Hardware = a.Hardware;
		}
	}
}
