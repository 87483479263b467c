using GARVARO.Infrastructure.Crypto;
using System;
using System.Xml.Serialization;

namespace CaldeRia.Infrastructure.Contracts.Commands
{
  /// <summary>
  /// Pool settings for an ASIC. Each slot picks a stored pool by id, or a custom one when
  /// CustomPoolN is set.
  /// </summary>
  [Serializable]
  public class AsicPoolCommand
  {
    public AsicPoolCommand()
    {
    }

    public string SshUsername { get; set; }

    public string EncryptedSshPassword { get; set; }

    /// <summary>
    /// Only EncryptedSshPassword is serialized; this is a decrypting view of it.
    /// </summary>
    [XmlIgnore]
    public string PlainSshPassword
    {
      get
      {
        return SimpleAES.Decrypt(this.EncryptedSshPassword);
      }
      set
      {
        this.EncryptedSshPassword = SimpleAES.Encrypt(value);
      }
    }

    public int PoolId1 { get; set; }

    public int PoolId2 { get; set; }

    public int PoolId3 { get; set; }

    public bool UsePool2 { get; set; }

    public bool UsePool3 { get; set; }

    public bool CustomPool1 { get; set; }

    public string Url1 { get; set; }

    public string Worker1 { get; set; }

    /// <summary>
    /// Unlike the SSH password, the pool passwords are stored as plain strings.
    /// </summary>
    public string Password1 { get; set; }

    public bool CustomPool2 { get; set; }

    public string Url2 { get; set; }

    public string Worker2 { get; set; }

    public string Password2 { get; set; }

    public bool CustomPool3 { get; set; }

    public string Url3 { get; set; }

    public string Worker3 { get; set; }

    public string Password3 { get; set; }
  }
}
