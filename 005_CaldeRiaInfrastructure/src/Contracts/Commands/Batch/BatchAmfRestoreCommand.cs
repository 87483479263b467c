using CaldeRia.Infrastructure.Components;
using CaldeRia.Infrastructure.Contracts.Settings;
using ProtoBuf;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace CaldeRia.Infrastructure.Contracts.Commands.Batch
{
  /// <summary>
  /// Batch restore command. It carries one file by name and data, and also per-MAC backups.
  /// </summary>
  [DataContract, ProtoContract]
  public class BatchAmfRestoreCommand : BatchMinerCommand, ICommandCredentials
  {
    private string _username;
    private string _password;
    private AntminerHardware _hardware;
    private string _filename;
    private byte[] _fileData;
    private List<BackupFileData> _macBackupFileData;

    public BatchAmfRestoreCommand()
    {
      this.BatchMinerCommandType = BatchMinerCommandType.AmfRestore;
      // Created here so that CloneFrom and CopyFromBasicList always have a list to fill.
      this.MacBackupFileData = new List<BackupFileData>();
    }

    [DataMember, ProtoMember(1)]
    public string Username
    {
      get
      {
        return this._username;
      }
      set
      {
        this._username = value;
      }
    }

    [DataMember, ProtoMember(2)]
    public string Password
    {
      get
      {
        return this._password;
      }
      set
      {
        this._password = value;
      }
    }

    [DataMember, ProtoMember(3)]
    public AntminerHardware Hardware
    {
      get
      {
        return this._hardware;
      }
      set
      {
        this._hardware = value;
      }
    }

    [DataMember, ProtoMember(4)]
    public string Filename
    {
      get
      {
        return this._filename;
      }
      set
      {
        this._filename = value;
      }
    }

    /// <summary>
    /// Single-file payload, kept next to the per-MAC list.
    /// </summary>
    [DataMember, ProtoMember(5)]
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

    [DataMember, ProtoMember(6)]
    public List<BackupFileData> MacBackupFileData
    {
      get
      {
        return this._macBackupFileData;
      }
      set
      {
        this._macBackupFileData = value;
      }
    }

    /// <summary>
    /// Base fields are copied first, then the credentials, the file and the per-MAC backups.
    /// </summary>
    public override BatchMinerCommand CloneFrom()
    {
      BatchAmfRestoreCommand clone = new BatchAmfRestoreCommand();
      this.Copy(this, clone);
      this.CopySettings(this, clone);
      return clone;
    }

    private void CopySettings(BatchAmfRestoreCommand source, BatchAmfRestoreCommand clone)
    {
      clone.Username = source.Username;
      clone.Password = source.Password;
      clone.Hardware = source.Hardware;
      clone.Filename = source.Filename;
      // The array reference is shared, so the clone and the source point to the same bytes.
      clone.FileData = source.FileData;

      // The list is copied into the clone's own list. The per-item copying is done by
      // CopyFromBasicList.
      CloneHelper.CopyFromBasicList(source.MacBackupFileData, clone.MacBackupFileData);
    }
  }
}
