/*
 * Carries one status snapshot for a single miner and can be serialized both through DataContract
 * and through protobuf-net. Explicit protobuf field numbers 1 to 24 fix its wire layout.
 * Structured status objects, lists and string fields sit side by side. Nothing here fills them,
 * and only AsicStatus gets a create-if-missing helper.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using ProtoBuf;
using CaldeRia.Infrastructure.Contracts.Devices;
using CaldeRia.Infrastructure.Contracts.Status.System;

namespace CaldeRia.Infrastructure.Contracts.Status
{
	[DataContract]
	[ProtoContract]
	public class StatusUpdate
	{
		/// <summary>
		/// Protobuf field numbers must stay unique and unchanged, because reusing or renumbering
		/// one would make earlier serialized updates decode into the wrong property.
		/// </summary>
		[DataMember]
		[ProtoMember(1)]
		public int MinerId { get; set; }

		[DataMember]
		[ProtoMember(2)]
		public bool Privileged { get; set; }

		[DataMember]
		[ProtoMember(3)]
		public int ResponseTime { get; set; }

		[DataMember]
		[ProtoMember(4)]
		public MinerStatus MinerStatus { get; set; }

		[DataMember]
		[ProtoMember(5)]
		public List<DeviceStatus> DeviceStatusList { get; set; }

		[DataMember]
		[ProtoMember(6)]
		public List<PoolStatus> PoolStatusList { get; set; }

		[DataMember]
		[ProtoMember(7)]
		public List<CoinStatus> CoinStatusList { get; set; }

		[DataMember]
		[ProtoMember(8)]
		public ConfigStatus ConfigStatus { get; set; }

		[DataMember]
		[ProtoMember(9)]
		public MinerProcessStatus ProcessStatus { get; set; }

		[DataMember]
		[ProtoMember(10)]
		public StatsStatus StatsStatus { get; set; }

		[DataMember]
		[ProtoMember(11)]
		public SystemStatus SystemStatus { get; set; }

		[DataMember]
		[ProtoMember(12)]
		public string MinerStatusRaw { get; set; }

		[DataMember]
		[ProtoMember(13)]
		public string DeviceStatusRaw { get; set; }

		[DataMember]
		[ProtoMember(14)]
		public string PoolStatusRaw { get; set; }

		[DataMember]
		[ProtoMember(15)]
		public string CoinStatusRaw { get; set; }

		[DataMember]
		[ProtoMember(16)]
		public string ConfigStatusRaw { get; set; }

		[DataMember]
		[ProtoMember(17)]
		public string NotifyStatusRaw { get; set; }

		[DataMember]
		[ProtoMember(18)]
		public bool AccessDenied { get; set; }

		[DataMember]
		[ProtoMember(19)]
		public ConsoleStatus ConsoleStatus { get; set; }

		[DataMember]
		[ProtoMember(20)]
		public FirmwareStatus FirmwareStatus { get; set; }

		[DataMember]
		[ProtoMember(21)]
		public AsicStatus AsicStatus { get; set; }

		[DataMember]
		[ProtoMember(22)]
		public CloudMetaData CloudMetaData { get; set; }

		[DataMember]
		[ProtoMember(23)]
		public string MacAddress { get; set; }

		[DataMember]
		[ProtoMember(24)]
		public string StatsStatusRaw { get; set; }

		/// <summary>
		/// Leaves every reference member null, including the three lists, so readers must check for
		/// null before enumerating or dereferencing them.
		/// </summary>
		public StatusUpdate()
		{

		}

		/// <summary>
		/// Sets only MinerId; every other member keeps its default, as with the parameterless
		/// constructor.
		/// </summary>
		public StatusUpdate(int minerId)
		{
			this.MinerId = minerId;
		}

		/// <summary>
		/// Creates an empty AsicStatus only when none is set, so an existing instance and its data
		/// are kept and callers can then write into AsicStatus without their own null check.
		/// </summary>
		public void EnsureAsicStatus()
		{
			if (this.AsicStatus == null)
			{ 
				this.AsicStatus = new AsicStatus();
			}
		}
	}
}
