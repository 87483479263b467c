using CaldeRia.Infrastructure.Contracts.ASIC;
using CaldeRia.Infrastructure.Contracts.Settings;
using GARVARO.Infrastructure.Crypto;
using System;
using System.Xml.Serialization;

namespace CaldeRia.Infrastructure.Contracts.Commands
{
  /// <summary>
  /// XML-serialized command for an ASIC miner. Properties without XmlIgnore are written, so
  /// passwords are stored only in encrypted form.
  /// </summary>
  [Serializable]
  public class AntminerCommand
  {
    /// <summary>
    /// Matches the FanSpeed value set in the constructor.
    /// </summary>
    public const int DefaultFanSpeed = -1;

    /// <summary>
    /// The password setters run here, so default credentials are stored encrypted from the start.
    /// </summary>
    public AntminerCommand()
    {
      this.Frequency = 600;
      this.FanSpeed = -1;
      this.SshUsername = "root";
      this.PlainSshPassword = "admin";
      this.WebUsername = "root";
      this.PlainWebPassword = "root";
    }

    public string SshUsername { get; set; }

    public string EncryptedSshPassword { get; set; }

    public AntminerHardware Hardware { get; set; }

    /// <summary>
    /// SetFrequency and SetFanSpeed gate whether Frequency and FanSpeed are applied. The values are
    /// kept either way.
    /// </summary>
    public bool SetFrequency { get; set; }

    public int Frequency { get; set; }

    public bool SetFanSpeed { get; set; }

    public int FanSpeed { get; set; }

    public bool UseSpecificIp { get; set; }

    public string IpAddressRule { get; set; }

    public ApiAccessType ApiAccessType { get; set; }

    public string CgMinerConfPath { get; set; }

    public int PoolId1 { get; set; }

    public int PoolId2 { get; set; }

    public int PoolId3 { get; set; }

    public bool UsePool2 { get; set; }

    public bool UsePool3 { get; set; }

    public bool SkipRestart { get; set; }

    /// <summary>
    /// Marked XmlIgnore, so the web username is not in the XML output and a deserialized object
    /// keeps the constructor's value.
    /// </summary>
    [XmlIgnore]
    public string WebUsername { get; set; }

    public string EncryptedWebPassword { get; set; }

    /// <summary>
    /// Each get decrypts and each set re-encrypts through SimpleAES. Only the encrypted field is
    /// persisted.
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

    [XmlIgnore]
    public string PlainWebPassword
    {
      get
      {
        return SimpleAES.Decrypt(this.EncryptedWebPassword);
      }
      set
      {
        this.EncryptedWebPassword = SimpleAES.Encrypt(value);
      }
    }
  }
}
