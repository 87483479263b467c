using CaldeRia.Infrastructure.Components;
using CaldeRia.Infrastructure.Contracts.Devices;
using ProtoBuf;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace CaldeRia.Infrastructure.Contracts.Clocking.FanControl
{
  /// <summary>
  /// A fan curve plus the sensor it reads from.
  /// </summary>
  [Serializable, DataContract, ProtoContract]
  public class FanControlSettings
  {
    public FanControlSettings()
    {
      this.ValueList = new List<CurveValue>();
    }

    [DataMember, ProtoMember(1)]
    public List<CurveValue> ValueList { get; set; }

    [DataMember, ProtoMember(2)]
    public DeviceTemperatureSource TemperatureSource { get; set; }

    public FanControlSettings Clone()
    {
      var clone = new FanControlSettings();

      // Copies into the clone's own list, created by its constructor.
      CloneHelper.CopyFromBasicList(ValueList, clone.ValueList);
      clone.TemperatureSource = this.TemperatureSource;

      return clone;
    }

    /// <summary>
    /// This getter can change the object: a null list is created and any list without exactly 5
    /// points is replaced in place.
    /// </summary>
    public List<CurveValue> GetValues()
    {
      if (this.ValueList == null)
      {
        this.ValueList = new List<CurveValue>();
      }

      // Any count but 5 resets to the default curve, so 4 or 6 saved points are discarded. Callers
      // must keep exactly five.
      if (this.ValueList.Count != 5)
      {
        this.ValueList.Clear();
        this.ValueList.Add(new CurveValue { Temperature = 30, FanSpeed = 30 });
        this.ValueList.Add(new CurveValue { Temperature = 40, FanSpeed = 40 });
        this.ValueList.Add(new CurveValue { Temperature = 60, FanSpeed = 75 });
        this.ValueList.Add(new CurveValue { Temperature = 80, FanSpeed = 90 });
        this.ValueList.Add(new CurveValue { Temperature = 85, FanSpeed = 95 });
      }

      return this.ValueList;
    }
  }
}
