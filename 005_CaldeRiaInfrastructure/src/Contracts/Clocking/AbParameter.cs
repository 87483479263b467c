using CaldeRia.Infrastructure.Contracts.Clocking.FanControl;
using CaldeRia.Infrastructure.Contracts.Clocking.PowerLimitControl;
using System;
using System.Runtime.Serialization;
using ProtoBuf;
using CaldeRia.Infrastructure.Data.Clocking;

namespace CaldeRia.Infrastructure.Contracts.Clocking
{
  /// <summary>
  /// Base class for one tunable card setting. ProtoInclude tag 540 and KnownType let a serialized
  /// AbParameterFanCurve come back as that subtype; changing the tag breaks data already written.
  /// </summary>
  [Serializable, DataContract, ProtoContract, ProtoInclude(540, typeof(AbParameterFanCurve)), KnownType(typeof(AbParameterFanCurve))]
  public class AbParameter
  {
    public AbParameter()
    {
    }

    /// <summary>
    /// Arguments are stored as given. Nothing checks that min &lt;= value &lt;= max or that min
    /// &lt; max.
    /// </summary>
    public AbParameter(AbSettingsType type, int currentValue, int defaultValue, int min, int max)
    {
      this.Type = type;
      this.Value = currentValue;
      this.DefaultValue = defaultValue;
      this.Min = min;
      this.Max = max;
    }

    [DataMember, ProtoMember(1)]
    public AbSettingsType Type { get; set; }

    [DataMember, ProtoMember(2)]
    public int Value { get; set; }

    [DataMember, ProtoMember(3)]
    public int DefaultValue { get; set; }

    [DataMember, ProtoMember(4)]
    public int Min { get; set; }

    [DataMember, ProtoMember(5)]
    public int Max { get; set; }

    [DataMember, ProtoMember(6)]
    public bool AutoValue { get; set; }

    [DataMember, ProtoMember(7)]
    public bool AutoDefaultValue { get; set; }

    /// <summary>
    /// False when the range is empty or inverted, for example Min 100 and Max 100.
    /// </summary>
    public virtual bool IsConfigurable
    {
      get
      {
        return this.Min < this.Max;
      }
    }

    /// <summary>
    /// Copies every serialized field. It is non-virtual, so the fan-curve subtype hides it rather
    /// than overriding it.
    /// </summary>
    public AbParameter Clone()
    {
      return new AbParameter()
      {
        Type = this.Type,
        Value = this.Value,
        DefaultValue = this.DefaultValue,
        Min = this.Min,
        Max = this.Max,
        AutoValue = this.AutoValue,
        AutoDefaultValue = this.AutoDefaultValue
      };
    }

    /// <summary>
    /// Raises DefaultValue to Min. It does not lower it to Max: DefaultValue 50, Min 60 gives 60;
    /// DefaultValue 200, Max 150 gives 200.
    /// </summary>
    public int GetEffectiveDefaultValue()
    {
      if (this.DefaultValue < this.Min)
      {
        return this.Min;
      }
      return this.DefaultValue;
    }
  }
}
