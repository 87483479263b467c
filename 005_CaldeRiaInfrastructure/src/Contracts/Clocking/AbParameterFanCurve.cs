using CaldeRia.Infrastructure.Components;
using ProtoBuf;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace CaldeRia.Infrastructure.Contracts.Clocking
{
  [Serializable, DataContract, ProtoContract]
  public class AbParameterFanCurve : AbParameter
  {
    /// <summary>
    /// Tag 1 here lives in the subtype's own field space under include 540, so it does not clash
    /// with the base Type field.
    /// </summary>
    [DataMember, ProtoMember(1)]
    public List<AbFanCurve> FanCurve { get; set; } = new List<AbFanCurve>();

    public AbParameterFanCurve() { }

    /// <summary>
    /// This hides the base Clone instead of overriding it. A call through an AbParameter reference
    /// runs the base version and drops FanCurve.
    /// </summary>
    public new AbParameter Clone()
    {
      var aDest = new AbParameterFanCurve
      {
        Type = this.Type,
        Value = this.Value,
        DefaultValue = this.DefaultValue,
        Min =this.Min,
        Max = this.Max,
        AutoValue = this.AutoValue,
        AutoDefaultValue = this.AutoDefaultValue
      };

      // The copy goes into the list the initializer created, so the clone never shares the source
      // list.
      CloneHelper.CopyFromBasicList(FanCurve, aDest.FanCurve);

      return aDest;
    }

    /// <summary>
    /// A null or empty curve gives false, because a lifted comparison with null is false. Min and
    /// Max are ignored here.
    /// </summary>
    public override bool IsConfigurable => FanCurve?.Count > 0;
  }
}
