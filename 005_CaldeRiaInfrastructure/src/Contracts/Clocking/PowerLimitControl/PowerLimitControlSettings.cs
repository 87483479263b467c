using ProtoBuf;
using System;
using System.Runtime.Serialization;

namespace CaldeRia.Infrastructure.Contracts.Clocking.PowerLimitControl
{
  /// <summary>
  /// Power-limit rule with one primary and one optional secondary temperature step, plus an
  /// optional fixed default limit.
  /// </summary>
  [Serializable, DataContract, ProtoContract]
  public class PowerLimitControlSettings
  {
    public PowerLimitControlSettings()
    {
      this.UseDefaultPowerLimit = false;
      // These constructor values are what a fresh instance starts from: 100 default, 85/80 for
      // step 1, 75/70 for step 2, delay 300.
      this.DefaultPowerLimit = 100;

      this.Temperature1 = 85;
      this.TargetPowerLimit1 = 80;

      // Off, so step 2 values are inert until enabled.
      this.UseTemperature2 = false;

      this.Temperature2 = 75;
      this.TargetPowerLimit2 = 70;

      this.IncreaseDelay= 300;
    }

    [DataMember, ProtoMember(1)]
    public bool UseDefaultPowerLimit { get; set; }

    [DataMember, ProtoMember(2)]
    public int DefaultPowerLimit { get; set; }

    [DataMember, ProtoMember(3)]
    public int Temperature1 { get; set; }

    [DataMember, ProtoMember(4)]
    public int TargetPowerLimit1 { get; set; }

    [DataMember, ProtoMember(5)]
    public bool UseTemperature2 { get; set; }

    [DataMember, ProtoMember(6)]
    public int Temperature2 { get; set; }

    [DataMember, ProtoMember(7)]
    public int TargetPowerLimit2 { get; set; }

    [DataMember, ProtoMember(8)]
    public int IncreaseDelay { get; set; }

    /// <summary>
    /// Copies all eight serialized fields.
    /// </summary>
    public PowerLimitControlSettings Clone()
    {
      return new PowerLimitControlSettings
      {
        UseDefaultPowerLimit = this.UseDefaultPowerLimit,
        DefaultPowerLimit = this.DefaultPowerLimit,
        Temperature1 = this.Temperature1,
        TargetPowerLimit1 = this.TargetPowerLimit1,
        UseTemperature2 = this.UseTemperature2,
        Temperature2 = this.Temperature2,
        TargetPowerLimit2 = this.TargetPowerLimit2,
        IncreaseDelay = this.IncreaseDelay
      };
    }
  }
}
