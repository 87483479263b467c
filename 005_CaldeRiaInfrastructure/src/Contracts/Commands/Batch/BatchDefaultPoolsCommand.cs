/*
 * Describes a batch request that sets up to three pool slots on a miner, along with credentials,
 * hardware and a CommandMethod. Each slot has a pool id, a CustomPool flag, and a URL, worker and
 * worker password. UsePool2 and UsePool3 mark whether the second and third slots apply.
 * InitFromPoolCommand fills the slots from an AsicPoolCommand, and CloneFrom copies every field
 * into a new instance after the inherited Copy.
 */
using System.Runtime.Serialization;
using CaldeRia.Infrastructure.Contracts.Settings;
using ProtoBuf;

namespace CaldeRia.Infrastructure.Contracts.Commands.Batch
{
	[DataContract]
	[ProtoContract]
	public class BatchDefaultPoolsCommand : BatchMinerCommand, ICommandCredentials
	{
		public BatchDefaultPoolsCommand()
		{
			BatchMinerCommandType = BatchMinerCommandType.DefaultPools;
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

		/// <summary>
		/// Protobuf tags here are 1 to 3 and 5 to 22, with 4 unused. Any new member needs a tag not
		/// already taken, so existing serialized data still maps correctly.
		/// </summary>
		[DataMember]
		[ProtoMember(5)]
		public int PoolId1 { get; set; }

		[DataMember]
		[ProtoMember(6)]
		public int PoolId2 { get; set; }

		[DataMember]
		[ProtoMember(7)]
		public int PoolId3 { get; set; }

		[DataMember]
		[ProtoMember(8)]
		public bool UsePool2 { get; set; }

		[DataMember]
		[ProtoMember(9)]
		public bool UsePool3 { get; set; }

		[DataMember]
		[ProtoMember(10)]
		public CommandMethodType CommandMethod { get; set; }

		[DataMember]
		[ProtoMember(11)]
		public bool CustomPool1 { get; set; }

		[DataMember]
		[ProtoMember(12)]
		public string Url1 { get; set; }

		[DataMember]
		[ProtoMember(13)]
		public string Worker1 { get; set; }

		[DataMember]
		[ProtoMember(14)]
		public string WorkerPassword1 { get; set; }

		[DataMember]
		[ProtoMember(15)]
		public bool CustomPool2 { get; set; }

		[DataMember]
		[ProtoMember(16)]
		public string Url2 { get; set; }

		[DataMember]
		[ProtoMember(17)]
		public string Worker2 { get; set; }

		[DataMember]
		[ProtoMember(18)]
		public string WorkerPassword2 { get; set; }

		[DataMember]
		[ProtoMember(19)]
		public bool CustomPool3 { get; set; }

		[DataMember]
		[ProtoMember(20)]
		public string Url3 { get; set; }

		[DataMember]
		[ProtoMember(21)]
		public string Worker3 { get; set; }

		[DataMember]
		[ProtoMember(22)]
		public string WorkerPassword3 { get; set; }

		public override BatchMinerCommand CloneFrom()
		{
			var clone = new BatchDefaultPoolsCommand();

			Copy(this, clone);
			CopyProperties(this, clone);

			return clone;
		}

		/// <summary>
		/// All 21 declared properties are copied. A property added later must be listed here too,
		/// or CloneFrom will return it at its default.
		/// </summary>
		private void CopyProperties(BatchDefaultPoolsCommand a, BatchDefaultPoolsCommand b)
		{
			b.Username = a.Username;
			b.Password = a.Password;
			b.Hardware = a.Hardware;

			b.PoolId1 = a.PoolId1;
			b.PoolId2 = a.PoolId2;
			b.PoolId3 = a.PoolId3;

			b.UsePool2 = a.UsePool2;
			b.UsePool3 = a.UsePool3;

			b.CommandMethod = a.CommandMethod;

			b.CustomPool1 = a.CustomPool1;
			b.Url1 = a.Url1;
			b.Worker1 = a.Worker1;
			b.WorkerPassword1 = a.WorkerPassword1;

			b.CustomPool2 = a.CustomPool2;
			b.Url2 = a.Url2;
			b.Worker2 = a.Worker2;
			b.WorkerPassword2 = a.WorkerPassword2;

			b.CustomPool3 = a.CustomPool3;
			b.Url3 = a.Url3;
			b.Worker3 = a.Worker3;
			b.WorkerPassword3 = a.WorkerPassword3;
		}

		/// <summary>
		/// Copies only the pool slot fields. Username, Password, Hardware and CommandMethod keep
		/// whatever they held, so callers must set those separately. The source's Password1 to
		/// Password3 land in WorkerPassword1 to WorkerPassword3, not in Password.
		/// </summary>
		public void InitFromPoolCommand(AsicPoolCommand poolCmd)
		{
			PoolId1 = poolCmd.PoolId1;
			PoolId2 = poolCmd.PoolId2;
			PoolId3 = poolCmd.PoolId3;

			UsePool2 = poolCmd.UsePool2;
			UsePool3 = poolCmd.UsePool3;

			CustomPool1 = poolCmd.CustomPool1;
			Url1 = poolCmd.Url1;
			Worker1 = poolCmd.Worker1;
			WorkerPassword1 = poolCmd.Password1;

			CustomPool2 = poolCmd.CustomPool2;
			Url2 = poolCmd.Url2;
			Worker2 = poolCmd.Worker2;
			WorkerPassword2 = poolCmd.Password2;

			CustomPool3 = poolCmd.CustomPool3;
			Url3 = poolCmd.Url3;
			Worker3 = poolCmd.Worker3;
			WorkerPassword3 = poolCmd.Password3;
		}
	}
}
