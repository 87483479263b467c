using ProtoBuf;
using System;
using System.Runtime.Serialization;

namespace CaldeRia.Infrastructure.Contracts.Clocking.FanControl
{
	/// <summary>
	/// One point on a fan curve: a temperature mapped to a fan speed.
	/// </summary>
	[Serializable, DataContract, ProtoContract]
	public class CurveValue : ICloneable
	{
		public CurveValue()
		{
		}

		public CurveValue(int temperature, int fanSpeed)
		{
			Temperature = temperature;
			FanSpeed = fanSpeed;
		}

		[DataMember, ProtoMember(1)]
		public int Temperature { get; set; }

		[DataMember, ProtoMember(2)]
		public int FanSpeed { get; set; }

		/// <summary>
		/// A new instance of a type with only int fields, so nothing is shared.
		/// </summary>
		public object Clone()
		{
			return new CurveValue(this.Temperature, this.FanSpeed);
		}
	}
}
