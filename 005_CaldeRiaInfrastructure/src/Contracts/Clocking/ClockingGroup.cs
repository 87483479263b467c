using CaldeRia.Infrastructure.Components;
using CaldeRia.Infrastructure.Intelligence;
using ProtoBuf;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace CaldeRia.Infrastructure.Contracts.Clocking
{
  /// <summary>
  /// A named set of mappings that each point at a clocking profile by id.
  /// </summary>
  [Serializable, DataContract, ProtoContract]
  public class ClockingGroup : Configurable<ClockingGroup>, IClockingProfile, IDescription
  {
    public ClockingGroup()
    {
      Ctor();
    }

    /// <summary>
    /// Ctor runs first so that Copy has an empty MappingList to fill.
    /// </summary>
    public ClockingGroup(ClockingGroup copy)
    {
      Ctor();
      Copy(copy, this);
    }

    [DataMember, ProtoMember(1)]
    public string Description { get; set; }

    [DataMember, ProtoMember(2)]
    public List<ClockingMapping> MappingList { get; set; }

    /// <summary>
    /// Its meaning is decided by the code that evaluates the mappings. It is only stored and copied
    /// here.
    /// </summary>
    [DataMember, ProtoMember(3)]
    public bool MatchMultipleMappings { get; set; }

    public ClockingProfileType Type => ClockingProfileType.Group;

    private void Ctor()
    {
      MappingList = new List<ClockingMapping>();
    }

    public override void CopyFromClone(ClockingGroup clone)
    {
      Copy(clone, this);
    }

    public override ClockingGroup Clone()
    {
      return new ClockingGroup(this);
    }

    /// <summary>
    /// Copies ID as well, so a clone keeps the identity of its source.
    /// </summary>
    private void Copy(ClockingGroup source, ClockingGroup target)
    {
      target.ID = source.ID;
      target.Description = source.Description;
      target.MatchMultipleMappings = source.MatchMultipleMappings;

      // Copies into the target's existing list, so CopyFromClone also replaces the current
      // mappings.
      CloneHelper.CopyFromBasicList(source.MappingList, target.MappingList);
    }

    public override string GetDescription()
    {
      return this.Description;
    }

    /// <summary>
    /// Example output: "7 (Night) - Mappings: 2 - (3) (5)". A null list shows the count as -1 and
    /// no ids.
    /// </summary>
    public string PrepareLog()
    {
      string log =
        this.ID +
        " (" + this.GetDescription() + ")" +
        " - Mappings: " + (this.MappingList?.Count ?? -1);

      if (this.MappingList?.Count > 0)
      {
        log += " -";

        foreach (var item in this.MappingList)
        {
          log += " (" + item.ClockingProfileId + ")";
        }
      }
      
      return log;
    }
  }
}
