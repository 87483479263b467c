using ProtoBuf;
using System.Runtime.Serialization;

namespace CaldeRia.Infrastructure.Contracts.Commands.Batch
{
  /// <summary>
  /// Batch command that sets one boolean web property on Antminer devices.
  /// </summary>
  [DataContract, ProtoContract]
  public class BatchAmfPropertyCommand : BatchMinerCommand, ICommandCredentials
  {
    private string _username;
    private string _password;
    private AntminerWebPropertyType _propertyType;
    private bool _value;
    /// <summary>
    /// ObjectId1 and ObjectId2 are passed through unchanged. Their meaning depends on PropertyType
    /// and is handled elsewhere.
    /// </summary>
    private int _objectId1;
    private int _objectId2;

    public BatchAmfPropertyCommand()
    {
      this.BatchMinerCommandType = BatchMinerCommandType.AmfProperty;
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
    public AntminerWebPropertyType PropertyType
    {
      get
      {
        return this._propertyType;
      }
      set
      {
        this._propertyType = value;
      }
    }

    [DataMember, ProtoMember(4)]
    public bool Value
    {
      get
      {
        return this._value;
      }
      set
      {
        this._value = value;
      }
    }

    [DataMember, ProtoMember(5)]
    public int ObjectId1
    {
      get
      {
        return this._objectId1;
      }
      set
      {
        this._objectId1 = value;
      }
    }

    [DataMember, ProtoMember(6)]
    public int ObjectId2
    {
      get
      {
        return this._objectId2;
      }
      set
      {
        this._objectId2 = value;
      }
    }

    /// <summary>
    /// Base fields are copied first, then this type's own settings.
    /// </summary>
    public override BatchMinerCommand CloneFrom()
    {
      BatchAmfPropertyCommand clone = new BatchAmfPropertyCommand();
      this.Copy(this, clone);
      this.CopySettings(this, clone);
      return clone;
    }

    /// <summary>
    /// Every field is a value, a string or an enum, so the copy is independent of the source.
    /// </summary>
    private void CopySettings(BatchAmfPropertyCommand source, BatchAmfPropertyCommand clone)
    {
      clone.Username = source.Username;
      clone.Password = source.Password;
      clone.PropertyType = source.PropertyType;
      clone.Value = source.Value;
      clone.ObjectId1 = source.ObjectId1;
      clone.ObjectId2 = source.ObjectId2;
    }
  }
}
