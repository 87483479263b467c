using CaldeRia.Infrastructure.Intelligence;
using ProtoBuf;
using System;
using System.Runtime.Serialization;

namespace CaldeRia.Infrastructure.Contracts.Clocking
{
  /// <summary>
  /// The only contract attribute is ProtoContract; the DataMember marks are the only DataContract
  /// markup.
  /// </summary>
  [ProtoContract, Serializable]
  public class ClockingMapping : ICloneable
  {
    public ClockingMapping()
    {

    }

    /// <summary>
    /// MappingType is left at its enum default and Expression stays null.
    /// </summary>
    public ClockingMapping(
      int clockingProfileId)
    {
      this.ClockingProfileId = clockingProfileId;
    }

    public ClockingMapping(
      int clockingProfileId,
      string expression)
    {
      this.ClockingProfileId = clockingProfileId;
      this.Expression = expression;
    }

    [DataMember, ProtoMember(1)]
    public int ClockingProfileId { get; set; }

    [DataMember, ProtoMember(2)]
    public ClockingMappingType MappingType { get; set; }

    [DataMember, ProtoMember(3)]
    public string Expression { get; set; }

    /// <summary>
    /// Every field is a value or a string, so the copy shares no mutable state with the source.
    /// </summary>
    public object Clone()
    {
      return new ClockingMapping()
      {
        ClockingProfileId = this.ClockingProfileId,
        MappingType = this.MappingType,
        Expression = this.Expression
      };
    }
  }
}
