/*
 * Base for versioned configuration; CanCommit accepts a null config or one whose Version equals
 * this instance's Version.
 */
using System;
using System.Runtime.Serialization;
using ProtoBuf;

namespace CaldeRia.Infrastructure.Components
{
  [Serializable]
  [DataContract]
  [ProtoContract]
  public abstract class ConfigVersion
  {
    protected ConfigVersion()
    {
    }

    public int Version { get; set; }

    public bool CanCommit(ConfigVersion config)
    {
      return config == null || config.Version == Version;
    }
  }
}
