using CaldeRia.Infrastructure.Contracts.Settings;
using ProtoBuf;
using System.Runtime.Serialization;

namespace CaldeRia.Infrastructure.Contracts.Commands.Batch
{
  /// <summary>
  /// Batch command that takes a backup from Antminer devices with the given credentials.
  /// </summary>
  [DataContract, ProtoContract]
  public class BatchAmfBackupCommand : BatchMinerCommand, ICommandCredentials
  {
    private string _username;
    private string _password;
    private AntminerHardware _hardware;
    public BatchAmfBackupCommand()
    {
      // The constructor fixes the command type so the base class and callers can identify it after
      // deserialization.
      this.BatchMinerCommandType = BatchMinerCommandType.AmfBackup;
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

    /// <summary>
    /// Copy fills the base-class fields and CopySettings fills this type's. Both are needed for a
    /// complete copy.
    /// </summary>
    public override BatchMinerCommand CloneFrom()
    {
      BatchAmfBackupCommand clone = new BatchAmfBackupCommand();
      this.Copy(this, clone);
      this.CopySettings(this, clone);
      return clone;
    }

    private void CopySettings(BatchAmfBackupCommand source, BatchAmfBackupCommand clone)
    {
      clone.Username = source.Username;
      clone.Password = source.Password;
      // Assigned directly; whether this shares state depends on the AntminerHardware type.
      clone.Hardware = source.Hardware;
    }
  }
}
