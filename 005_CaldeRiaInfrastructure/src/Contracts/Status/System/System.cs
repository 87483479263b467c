/*
 * Defines the host-hardware readings that travel in a status update: CPU load averages and
 * per-core sensors, drives, GPUs and memory, all serializable through DataContract and
 * protobuf-net. Most readings are SensorValues pairs, where -1 in Value or Max marks an unknown
 * figure. CpuStatus and GpuStatus construct every single sensor up front, so callers can read them
 * without null checks. GetDouble and GetInt turn null or unknown sensors into 0, while CpuAvgLoad
 * caps its percentages at 100 and selects one of them by interval.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using ProtoBuf;
using GARVARO.Infrastructure.Utils;

#endregion

namespace CaldeRia.Infrastructure.Contracts.Status.System
{
	[DataContract]
	[ProtoContract]
	public class CpuAvgLoad
	{
		[DataMember]
		[ProtoMember(1)]
		public int Percent1Min { get; set; }

		[DataMember]
		[ProtoMember(2)]
		public int Percent5Min { get; set; }

		[DataMember]
		[ProtoMember(3)]
		public int Percent15Min { get; set; }

		public CpuAvgLoad()
		{
		}

		/// <summary>
		/// Caps each average at 100, so a reported 130 becomes 100, while values below zero pass
		/// through unchanged.
		/// </summary>
		public CpuAvgLoad(int percent1, int percent5, int percent15)
		{
			this.Percent1Min = Math.Min(100, percent1);
			this.Percent5Min = Math.Min(100, percent5);
			this.Percent15Min = Math.Min(100, percent15);
		}

		/// <summary>
		/// Returns the stored percentage for the matching interval; any interval other than the
		/// three handled yields -1, which callers must treat as no reading.
		/// </summary>
		public int GetEffectiveLoad(CpuLoadInterval interval)
		{
			if(interval == CpuLoadInterval.Interval1Min)
			{
				return this.Percent1Min;
			}
			
			if (interval == CpuLoadInterval.Interval5Min)
			{
				return this.Percent5Min;
			}

			if (interval == CpuLoadInterval.Interval15Min)
			{
				return this.Percent15Min;
			}
				
			return -1;
		}
	}

	/// <summary>
	/// With implicit fields, protobuf-net assigns field numbers from the public members instead of
	/// fixed attributes, so adding or renaming a public property can change the wire layout that
	/// other serialized data relies on.
	/// </summary>
	[DataContract]
	[ProtoContract(ImplicitFields = ImplicitFields.AllPublic)]
	public class CpuStatus
	{
		[DataMember]
		public string Name { get; set; }

		[DataMember]
		public int CoreCount { get; set; }	//no of cores

		[DataMember]
		public int ThreadPerCore { get; set; }	//no of threads per core

		[DataMember]
		public List<SensorValues> CoreClockList { get; set; }	//in mhz for each core

		[DataMember]
		public SensorValues Temperature { get; set; }	//in degree celcium

		[DataMember]
		public List<SensorValues> CoreTempList { get; set; }	//in degree celcium for each core

		[DataMember]
		public SensorValues Load { get; set; }	//in percent

		[DataMember]
		public List<SensorValues> CoreLoadList { get; set; }	//in percent for each core

		[DataMember]
		public SensorValues PackagePower { get; set; }	//in watts

		[DataMember]
		public SensorValues CorePower { get; set; }	//in watts

		[DataMember]
		public int ID { get; set; }

		/// <summary>
		/// Creates every list and single sensor, so a fresh instance reports -1 readings and empty
		/// per-core lists rather than nulls, while Name, ID and the counts keep their defaults.
		/// </summary>
		public CpuStatus()
		{			
			CoreClockList = new List<SensorValues>();
			CoreTempList = new List<SensorValues>();
			CoreLoadList = new List<SensorValues>();
			Temperature = new SensorValues();
			Load = new SensorValues();
			PackagePower = new SensorValues();
			CorePower = new SensorValues();
		}
	}

	[DataContract]
	[ProtoContract]
	public class DriveStatus
	{
		[DataMember]
		[ProtoMember(1)]
		public string Name { get; set; }

		[DataMember]
		[ProtoMember(2)]
		public long Available { get; set; }

		[DataMember]
		[ProtoMember(3)]
		public long Total { get; set; }

		public DriveStatus()
		{
		}
	}

	/// <summary>
	/// Uses implicit protobuf fields like CpuStatus, so the same care applies when adding or
	/// renaming public properties.
	/// </summary>
	[DataContract]
	[ProtoContract(ImplicitFields = ImplicitFields.AllPublic)]
	public class GpuStatus : CaldeRia.Infrastructure.Contracts.Devices.IGpuDeviceStatus, IBasicGpuStatus
	{
		[DataMember]
		public string Name { get; set; }

		[DataMember]
		public string SubvendorName { get; set; }

		[DataMember]
		public bool IsNvidiaDeprecated { get; set; }

		[DataMember]
		public int PciBusId { get; set; }

		[DataMember]
		public int VendorDeviceId { get; set; } //ID of the GPU device by its own vendor.

		[DataMember]
		public int GlobalDeviceId { get; set; } 

		[DataMember]
		public SensorValues Power { get; set; }		

		[DataMember]
		public SensorValues Voltage { get; set; }

		[DataMember]
		public SensorValues CoreClock { get; set; }	//in mhz

		[DataMember]
		public SensorValues MemoryClock { get; set; }	//in mhz

		[DataMember]
		public SensorValues Temperature { get; set; }	//in degree celcium

		[DataMember]
		public SensorValues Load { get; set; }	//in percent

		[DataMember]
		public SensorValues FanRpm { get; set; }	//in rpm

		[DataMember]
		public SensorValues FanPercent { get; set; }	//in percent

		[DataMember]
		public string Uuid { get; set; }

		[DataMember]
		public int TotalMemory { get; set; }	//in MB

		[DataMember]
		public string MemoryVendor { get; set; }

		[DataMember]
		public SensorValues MemoryTemperature { get; set; } //in degree celcium

		[DataMember]
		public SensorValues HotspotTemperature { get; set; } //in degree celcium

		[DataMember]
		public string MemoryType { get; set; } //GDDR, DDR

		[DataMember]
		public CaldeRia.Infrastructure.Contracts.GPU.GpuVendor GpuVendor { get; set; }

		/// <summary>
		/// Every sensor starts as an unknown -1 reading, while Uuid, MemoryVendor, MemoryType and
		/// the other strings stay null.
		/// </summary>
		public GpuStatus()
		{
			Power = new SensorValues();
			Voltage = new SensorValues();
			CoreClock = new SensorValues();
			MemoryClock = new SensorValues();
			Temperature = new SensorValues();
			Load = new SensorValues();
			FanRpm = new SensorValues();
			FanPercent = new SensorValues();
			MemoryTemperature = new SensorValues();
			HotspotTemperature = new SensorValues();
		}

		/// <summary>
		/// Each vendor check compares only GpuVendor, so a vendor value other than these three
		/// makes all three checks return false.
		/// </summary>
		public bool IsAmd()
		{
			return this.GpuVendor == GPU.GpuVendor.AMD;
		}

		public bool IsNvidia()
		{
			return this.GpuVendor == GPU.GpuVendor.Nvidia;
		}

		public bool IsIntel()
		{
			return this.GpuVendor == GPU.GpuVendor.Intel;
		}
	}

	[DataContract]
	[ProtoContract]
	public class MemoryStatus
	{
		/// <summary>
		/// Amount of memory being used
		/// </summary>
		[DataMember]
		[ProtoMember(1)]
		public long Used { get; set; }

		/// <summary>
		/// Amount of memory avilable
		/// </summary>
		[DataMember]
		[ProtoMember(2)]
		public long Available { get; set; }

		public MemoryStatus()
		{
		}
	}

	/// <summary>
	/// Generic values for sensor values
	/// </summary>
	[DataContract]
	[ProtoContract]
	public class SensorValues
	{
		/// <summary>
		/// IsRequired makes protobuf-net write the value even when it is 0, so a real zero reading
		/// is sent instead of being left out.
		/// </summary>
		[DataMember]
		[ProtoMember(1, IsRequired = true)]
		public double Value { get; set; }

		/// <summary>
		/// Max value for example fan speed can vary from 1000 - 3000.
		/// </summary>
		[DataMember]
		[ProtoMember(2, IsRequired = true)]
		public double Max { get; set; }

		public SensorValues()
		{
			Value = -1;	//indicates value have no proper value
			Max = -1;	//indicates value have no proper value
		}

		public SensorValues(double value)
		{
			Value = value;
			Max = -1;	//Unknown max
		}

		public SensorValues(double value, double max)
		{
			Value = value;
			Max = max;
		}

		/// <summary>
		/// Only strictly positive readings count, so a real 0 reading, like the -1 unknown marker,
		/// reports no value.
		/// </summary>
		public bool HasValue()
		{
			return this.Value > 0;
		}

		/// <summary>
		/// A null sensor or a Value of exactly -1 both yield 0.0, and any other value, including
		/// other negatives, is returned as stored. For example, Value 55.5 gives 55.5, and a
		/// default-constructed instance gives 0.0.
		/// </summary>
		public static double GetDouble(SensorValues sensorValues)
		{
			double returnValue = 0.0;

			if ((sensorValues != null) && (sensorValues.Value != -1))
			{
				returnValue = sensorValues.Value;
			}

			return returnValue;
		}

		/// <summary>
		/// Uses the same null and -1 handling as GetDouble and hands the conversion to int to
		/// SafeConvert.ToInt32.
		/// </summary>
		public static int GetInt(SensorValues sensorValues)
		{
			int returnValue = 0;

			if ((sensorValues != null) && (sensorValues.Value != -1))
			{
				returnValue = SafeConvert.ToInt32(sensorValues.Value);
			}

			return returnValue;
		}
	}
}
