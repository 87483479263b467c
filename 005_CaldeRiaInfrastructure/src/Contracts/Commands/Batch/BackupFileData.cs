using ProtoBuf;
using System;
using System.Runtime.Serialization;

namespace CaldeRia.Infrastructure.Contracts.Commands.Batch
{
  /// <summary>
  /// Backup contents keyed by a MAC address, so a restore can match a file to a device.
  /// </summary>
  [DataContract, ProtoContract]
  public class BackupFileData : ICloneable
  {
    private string _macAddress;
    private byte[] _fileData;

    public BackupFileData()
    {
    }

    [DataMember, ProtoMember(1)]
    public string MacAddress
    {
      get
      {
        return this._macAddress;
      }
      set
      {
        this._macAddress = value;
      }
    }

    [DataMember, ProtoMember(2)]
    public byte[] FileData
    {
      get
      {
        return this._fileData;
      }
      set
      {
        this._fileData = value;
      }
    }

    /// <summary>
    /// The byte array reference is shared with the clone, not copied, so changing its bytes affects
    /// both.
    /// </summary>
    public object Clone()
    {
      return new BackupFileData
      {
        MacAddress = this.MacAddress,
        FileData = this.FileData
      };
    }
  }
}
