using CaldeRia.Infrastructure.Components;
using CaldeRia.Infrastructure.Intelligence;
using ProtoBuf;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace CaldeRia.Infrastructure.Contracts.Clocking
{
  /// <summary>
  /// A single profile made of an ordered list of commands. It can belong to a ClockingGroup through
  /// ParentGroupId.
  /// </summary>
  [Serializable, DataContract, ProtoContract]
  public class ClockingProfile : Configurable<ClockingProfile>, IClockingProfile, IDescription
  {
    public ClockingProfile()
    {
      Ctor();
    }

    /// <summary>
    /// Ctor runs first so that Copy has an empty CommandList to fill.
    /// </summary>
    public ClockingProfile(ClockingProfile copy)
    {
      Ctor();
      Copy(copy, this);
    }

    [DataMember, ProtoMember(1)]
    public string Description { get; set; }

    [DataMember, ProtoMember(2)]
    public List<AbCommand> CommandList { get; set; }

    /// <summary>
    /// No serialization attribute, so this value is not persisted by protobuf or DataContract.
    /// Clone still copies it.
    /// </summary>
    public int ParentGroupId { get; set; }

    public ClockingProfileType Type => ClockingProfileType.Single;

    /// <summary>
    /// Only positive ids count. Zero or a negative value means the profile stands alone.
    /// </summary>
    public bool HasParentGroup => this.ParentGroupId > 0;

    /// <summary>
    /// Profiles inside a group are hidden from the user and are reached through the group.
    /// </summary>
    public bool IsVisibleForUser => !this.HasParentGroup;

    private void Ctor()
    {
      CommandList = new List<AbCommand>();
    }

    public override void CopyFromClone(ClockingProfile clone)
    {
      Copy(clone, this);
    }

    public override ClockingProfile Clone()
    {
      return new ClockingProfile(this);
    }

    private void Copy(ClockingProfile source, ClockingProfile target)
    {
      target.ID = source.ID;
      target.Description = source.Description;
      target.ParentGroupId = source.ParentGroupId;

      // Copies into the target's own list, so CopyFromClone replaces the commands.
      CloneHelper.CopyFromBasicList(source.CommandList, target.CommandList);
    }

    public override string GetDescription()
    {
      return this.Description;
    }
  }
}
