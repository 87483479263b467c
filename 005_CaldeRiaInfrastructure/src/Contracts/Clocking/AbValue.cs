using ProtoBuf;
using System;
using System.Runtime.Serialization;

namespace CaldeRia.Infrastructure.Contracts.Clocking
{
  [Serializable, DataContract, ProtoContract]
  public class AbValue
  {
    public AbValue()
    {

    }

    [DataMember, ProtoMember(1)]
    public int Value { get; set; }

    [DataMember, ProtoMember(2)]
    public int DefaultValue { get; set; }

    [DataMember, ProtoMember(3)]
    public int Min { get; set; }

    [DataMember, ProtoMember(4)]
    public int Max { get; set; }

    /// <summary>
    /// Copies all four serialized fields. Like AbParameter, nothing here checks the range.
    /// </summary>
    public AbValue Clone()
    {
      return new AbValue()
      {
        Value = this.Value,
        DefaultValue = this.DefaultValue,
        Min = this.Min,
        Max = this.Max
      };
    }
  }
}
