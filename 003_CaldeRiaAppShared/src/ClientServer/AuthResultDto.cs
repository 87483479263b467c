/*
 * Protobuf message that returns version and upgrade flags together with an authentication result.
 */
using CaldeRia.App.Shared.Application.Security;
using ProtoBuf;

namespace CaldeRia.App.Shared.ClientServer
{
  [ProtoContract]
  public sealed class AuthResultDto
  {
    [ProtoMember(1)]
    public string CurrentVersion { get; set; }
    [ProtoMember(2)]
    public bool UseDevelopmentVersion { get; set; }
    [ProtoMember(3)]
    public bool CanUpgrade { get; set; }
    /// <summary>
    /// This property has no ProtoMember attribute, so protobuf-net leaves it out of the serialized
    /// message.
    /// </summary>
    public UserAuthResult AuthResult { get; set; }
  }
}
