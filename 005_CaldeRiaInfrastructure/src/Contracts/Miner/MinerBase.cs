/*
 * Holds the shared configuration and live state of a miner, and turns that state into the values
 * the rest of the program reads: labels, sensor values, pool health and worker names. Settings
 * marked with DataMember and ProtoMember, plus any public property not marked XmlIgnore, are
 * written by the serializers; XmlIgnore properties such as ControlState, StatusUpdate and the
 * assumed coin and pool hold runtime data only. Most read methods first call one of the Validate
 * methods or null-check StatusUpdate before they read its lists. Per-device readings come from the
 * system GPU status of a ManagedMiner when its GPU mapping is valid, and from the reported
 * DeviceStatus otherwise. Worker names are built from pool settings, predefined profit-miner
 * entries, the miner suffix and variable replacement, in that order.
 */
using CaldeRia.Infrastructure.Components;
using CaldeRia.Infrastructure.Components.Currency;
using CaldeRia.Infrastructure.Components.Optimizations;
using CaldeRia.Infrastructure.Components.Rules;
using CaldeRia.Infrastructure.Contracts.Algorithm;
using CaldeRia.Infrastructure.Contracts.Commands;
using CaldeRia.Infrastructure.Contracts.Devices;
using CaldeRia.Infrastructure.Contracts.Hosts;
using CaldeRia.Infrastructure.Contracts.Pool;
using CaldeRia.Infrastructure.Contracts.Status;
using CaldeRia.Infrastructure.Contracts.Status.System;
using CaldeRia.Infrastructure.Contracts.System;
using CaldeRia.Infrastructure.Contracts.Tag;
using CaldeRia.Infrastructure.Entities;
using CaldeRia.Infrastructure.Intelligence;
using CaldeRia.Infrastructure.Queue;
using CaldeRia.Infrastructure.Reports;
using CaldeRia.Infrastructure.Shared.Mining;
using CaldeRia.Localization;
using GARVARO.Infrastructure;
using GARVARO.Infrastructure.Crypto;
using GARVARO.Infrastructure.FeatureProvider;
using GARVARO.Infrastructure.Utils;
using ProtoBuf;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace CaldeRia.Infrastructure.Contracts.Miner
{
  /// <summary>
  /// ProtoInclude tags 501 and 502 mark which subtype is in a protobuf stream and must not change
  /// or clash with member numbers; XmlInclude lets XmlSerializer read and write the same two
  /// subtypes through a MinerBase reference.
  /// </summary>
  [ProtoContract]
  [ProtoInclude( 501, typeof( ManagedMiner ) )]
  [ProtoInclude( 502, typeof( ExternalMiner ) )]
  [Serializable]
  [DataContract]
  [XmlInclude( typeof( ManagedMiner ) )]
  [XmlInclude( typeof( ExternalMiner ) )]
  public abstract class MinerBase : Configurable<MinerBase>, IFeatureProvider<MinerFeatureWrapper>,
    IDescription, IMinerBase, ISharedMiner
  {
    /// <summary>
    /// Starting value of StatusQueryInterval, set by InitializeDefaults.
    /// </summary>
    public const int DefaultStatLogInterval             = 5;
    /// <summary>
    /// RemoveAnyDefaultPort strips this port, so a host with ":4028" and the same host without a
    /// port give the same string.
    /// </summary>
    public const int DefaultApiPortNumber               = 4028;
    /// <summary>
    /// Protected so derived types can set it; GetCachedDescription returns it unchanged, and it
    /// stays null until something assigns it.
    /// </summary>
    protected    string cachedDescription;

    /// <summary>
    /// The abstract members give each subtype's host, coin, algorithm and service state;
    /// GetHostnameForApi feeds GetHostname, HasApiHostname and HostnameWithoutDefaultPort, and
    /// GetAlgorithm is the second source tried by GetCurrentAlgorithm.
    /// </summary>
    public abstract string GetHostDescription();
    public abstract CoinBase GetCurrentCoinIdentifier();
    public abstract string GetHostnameForApi();
    public abstract string GetAlgorithm();
    public abstract ServiceState GetServiceState();
    public abstract bool IsOffline();

    protected MinerBase()
    {
      this.InitializeDefaults();
    }

    /// <summary>
    /// Defaults run first so TagList and RuleData exist before Copy fills them; members that Copy
    /// does not touch, such as DeviceNameList and ControlState, keep their fresh default values.
    /// </summary>
    protected MinerBase( MinerBase copy )
    {
      this.InitializeDefaults();
      Copy( copy, this );
    }

    [ProtoMember( 1 )]
    [DataMember]
    public MinerType Type
    {
      get;
      set;
    }

    [ProtoMember( 2 )]
    [DataMember]
    public string Description
    {
      get;
      set;
    }

    [ProtoMember( 3 )]
    [DataMember]
    public virtual bool Enabled
    {
      get;
      set;
    }

    [ProtoMember( 4 )]
    [DataMember]
    public virtual string EngineType
    {
      get;
      set;
    }

    [ProtoMember( 6 )]
    [DataMember]
    public int RemoteProxyHostId
    {
      get;
      set;
    }

    /// <summary>
    /// Only RemoteProxyHostId is persisted; this resolved host object is skipped by all three
    /// serializers and is read by HasRemoteProxy, IsCloudConnected and GetEffectiveHost.
    /// </summary>
    [XmlIgnore]
    public Host RemoteProxyHost
    {
      get;
      set;
    }

    /// <summary>
    /// Created by InitializeDefaults, yet most readers below still null-check it before use.
    /// </summary>
    [XmlIgnore]
    public MinerControlState ControlState
    {
      get;
      set;
    }

    /// <summary>
    /// Latest status received for the miner; code reads its parts only after the checks in
    /// ValidateStatusUpdate, ValidateSystemUpdate or explicit null tests.
    /// </summary>
    [XmlIgnore]
    public StatusUpdate StatusUpdate
    {
      get;
      set;
    }

    /// <summary>
    /// First source for GetCurrentAlgorithm; when it is null or its algorithm is empty or NO_DATA,
    /// the lookup moves on to GetAlgorithm.
    /// </summary>
    [XmlIgnore]
    public CoinBase PrimaryAssumeCoin
    {
      get;
      set;
    }

    [XmlIgnore]
    public SinglePool PrimaryAssumePool
    {
      get;
      set;
    }

    [XmlIgnore]
    public bool IsPrimaryAssumePoolMultipleHits
    {
      get;
      set;
    }

    /// <summary>
    /// GetSecondaryCoinIdentifier turns null here into CoinBase.None for callers.
    /// </summary>
    [XmlIgnore]
    public CoinBase SecondaryAssumeCoin
    {
      get;
      set;
    }

    [XmlIgnore]
    public SinglePool SecondaryAssumePool
    {
      get;
      set;
    }

    [XmlIgnore]
    public bool HasSinglePoolWithTwoCoins
    {
      get;
      set;
    }

    /// <summary>
    /// Has no XmlIgnore, so XmlSerializer writes it, but it is not a DataMember or ProtoMember; it
    /// is the last fallback in GetCurrentAlgorithm.
    /// </summary>
    public string LastKnownAlgorithm
    {
      get;
      set;
    }

    public string LastKnownWorker
    {
      get;
      set;
    }

    [ProtoMember( 7 )]
    [DataMember]
    public int StatusQueryInterval
    {
      get;
      set;
    }

    /// <summary>
    /// PrepareLog prints this converted to local time.
    /// </summary>
    [XmlIgnore]
    public DateTime LastStatusUpdateUtc
    {
      get;
      set;
    }

    /// <summary>
    /// Stamped only in SetControlApiState on a Disconnected to Connected change; DateTime.MinValue
    /// means never connected, which makes SecondsSinceInterfaceConnect return -1.
    /// </summary>
    [XmlIgnore]
    public DateTime InterfaceConnectedTimeUtc
    {
      get;
      set;
    }

    [XmlIgnore]
    public DateTime InterfaceDisconnectedTimeUtc
    {
      get;
      set;
    }

    [XmlIgnore]
    public bool IsDiagnostics
    {
      get;
      set;
    }

    /// <summary>
    /// InitializeDefaults sets 1000, so new miners start with this sort value.
    /// </summary>
    public int SortOrder
    {
      get;
      set;
    }

    public int GroupID
    {
      get;
      set;
    }

    public string UserNotes
    {
      get;
      set;
    }

    /// <summary>
    /// XmlSerializer leaves out a value equal to its DefaultValue; the attribute does not set the
    /// starting value.
    /// </summary>
    [DefaultValue( HighlightColorPropertyType.None )]
    public HighlightColorPropertyType HighlightColor
    {
      get;
      set;
    }

    /// <summary>
    /// Copy passes this list to CloneHelper.CopyFromPrimitiveList rather than assigning the
    /// reference, so the target keeps its own list object.
    /// </summary>
    public List<int> TagList
    {
      get;
      set;
    }

    public DateTime CreatedTimeUtc
    {
      get;
      set;
    }

    [DefaultValue( 0 )]
    public int OriginalRemoteProxyHostId
    {
      get;
      set;
    }

    [DefaultValue( 0 )]
    public int CurrentFailoverkRemoteProxyHostId
    {
      get;
      set;
    }

    [XmlIgnore]
    public int LogInterval
    {
      get;
      set;
    }

    [ProtoMember( 8 )]
    [DataMember]
    public bool UseWorkerSuffix
    {
      get;
      set;
    }

    [ProtoMember( 9 )]
    [DataMember]
    public string WorkerSuffix
    {
      get;
      set;
    }

    /// <summary>
    /// The DefaultValue of 22 matches what InitializeDefaults assigns; GetSshHostname appends this
    /// port.
    /// </summary>
    [ProtoMember( 10 )]
    [DataMember]
    [DefaultValue( 22 )]
    public int SshPort
    {
      get;
      set;
    }

    [ProtoMember( 11 )]
    [DataMember]
    [DefaultValue( false )]
    public bool UseCustomSshCredentials
    {
      get;
      set;
    }

    [ProtoMember( 12 )]
    [DataMember]
    public string SshUsername
    {
      get;
      set;
    }

    /// <summary>
    /// Only the encrypted form is persisted, and Copy copies this string as is, with no decrypt
    /// step.
    /// </summary>
    [ProtoMember( 13 )]
    [DataMember]
    public string SshEncryptedPassword
    {
      get;
      set;
    }

    /// <summary>
    /// Read by IsCloudConnected and GetHostnameForDisplay; when true the display shows a localized
    /// cloud label in place of the hostname.
    /// </summary>
    [ProtoMember( 14 )]
    [DataMember]
    [DefaultValue( false )]
    public bool CloudConnected
    {
      get;
      set;
    }

    /// <summary>
    /// Decrypts on every read and encrypts on every write, with nothing cached; it carries
    /// XmlIgnore and no DataMember or ProtoMember, so no serializer here writes the plain text.
    /// </summary>
    [XmlIgnore]
    public string SshPlainPassword
    {
      get
      {
        return SimpleAES.Decrypt( this.SshEncryptedPassword );
      }
      set
      {
        this.SshEncryptedPassword = SimpleAES.Encrypt( value );
      }
    }

    [DefaultValue( ProfitProfileType.Single )]
    public ProfitProfileType ProfitProfileType
    {
      get;
      set;
    }

    public int ProfitProfileId
    {
      get;
      set;
    }

    /// <summary>
    /// Searched by GetDeviceName on the pair of device type and ID.
    /// </summary>
    public List<DeviceName> DeviceNameList
    {
      get;
      set;
    }

    [ProtoMember( 15 )]
    [DataMember]
    public string MacAddress
    {
      get;
      set;
    }

    /// <summary>
    /// IsDualConf treats null, empty or NO_DATA as a single-algorithm setup.
    /// </summary>
    [ProtoMember( 16 )]
    [DataMember]
    public virtual string DualAlgorithm
    {
      get;
      set;
    }

    /// <summary>
    /// Copy clones this object, or makes a new one when the source is null, so two miners never
    /// share one instance.
    /// </summary>
    [ProtoMember( 17 )]
    [DataMember]
    public MinerRuleData RuleData
    {
      get;
      set;
    }

    [DefaultValue( false )]
    public bool HasFirmwareLicense
    {
      get;
      set;
    }

    public DateTime LastApiSuccessUtc
    {
      get;
      set;
    }

    /// <summary>
    /// While true, SetControlApiState returns at once and neither the API state, the error nor the
    /// connect time changes.
    /// </summary>
    [XmlIgnore]
    public bool IsBenchmarked
    {
      get;
      set;
    }

    [XmlIgnore]
    public double? RevenuePerDay
    {
      get;
      set;
    }

    [XmlIgnore]
    public bool MissingLicense
    {
      get;
      set;
    }

    /// <summary>
    /// Called from both constructors; DataContractSerializer creates objects without running
    /// constructors, so these defaults are not applied on that path.
    /// </summary>
    private void InitializeDefaults()
    {
      this.SortOrder           = 1000;
      this.ControlState        = new MinerControlState { Version = AssemblyHelper.GetVersionString() };
      this.Enabled             = true;
      this.StatusQueryInterval = DefaultStatLogInterval;
      this.DeviceNameList      = new List<DeviceName>();
      this.SshPort             = 22;
      this.TagList             = new List<int>();
      this.RuleData            = new MinerRuleData();
    }

    /// <summary>
    /// Overwrites this miner's settings from the clone through Copy, so only the members listed
    /// there are taken over.
    /// </summary>
    public override void CopyFromClone( MinerBase clone )
    {
      Copy( clone, this );
    }

    /// <summary>
    /// Copies settings from a to b; EngineType, DualAlgorithm, DeviceNameList, HighlightColor,
    /// CreatedTimeUtc, the LastKnown values and all XmlIgnore runtime state are not copied here.
    /// </summary>
    private void Copy( MinerBase a, MinerBase b )
    {
      b.Type                           = a.Type;
      b.ID                             = a.ID;
      b.Description                    = a.Description;
      b.GroupID                        = a.GroupID;
      b.Enabled                        = a.Enabled;
      b.StatusQueryInterval            = a.StatusQueryInterval;
      b.UseWorkerSuffix                = a.UseWorkerSuffix;
      b.WorkerSuffix                   = a.WorkerSuffix;
      b.ProfitProfileId                = a.ProfitProfileId;
      b.ProfitProfileType              = a.ProfitProfileType;
      b.RemoteProxyHostId              = a.RemoteProxyHostId;
      b.SshPort                        = a.SshPort;
      b.UseCustomSshCredentials        = a.UseCustomSshCredentials;
      b.SshUsername                    = a.SshUsername;
      b.SshEncryptedPassword           = a.SshEncryptedPassword;
      b.SortOrder                      = a.SortOrder;
      b.CloudConnected                 = a.CloudConnected;
      // A clone, or a new MinerRuleData when the source has none, so editing b's rules leaves a's
      // unchanged.
      b.RuleData                       = a.RuleData ?.Clone() ?? new MinerRuleData();
      b.UserNotes                      = a.UserNotes;
      b.MacAddress                     = a.MacAddress;

      CloneHelper.CopyFromPrimitiveList( a.TagList, b.TagList );
    }

    public override MinerBase Clone()
    {
      return null;
    }

    /// <summary>
    ///   Features are dependent of type and status of the miner
    ///   and are thus only valid if state and status are okay
    ///   and as such feature list must be retrieved anytime state or status changes
    /// </summary>
    public virtual MinerFeatureWrapper GetEnabledFeatures()
    {
      return new MinerFeatureWrapper( MinerCommandType.None );
    }

    /// <summary>
    /// The base versions of these feature methods all expose no commands; subtypes override them to
    /// enable or show commands.
    /// </summary>
    public virtual MinerFeatureWrapper GetVisibleFeatures()
    {
      return new MinerFeatureWrapper( MinerCommandType.None );
    }

    public virtual MinerFeatureWrapper GetMultiFeatures()
    {
      return new MinerFeatureWrapper( MinerCommandType.None );
    }

    public virtual PoolCommandType GetPoolFeatures()
    {
      return PoolCommandType.None;
    }

    /// <summary>
    /// Error is always overwritten, so a call without an error clears an earlier message.
    /// </summary>
    public void SetControlState( MinerState state, string error = null )
    {
      this.ControlState.State = state;
      this.ControlState.Error = error;
    }

    // This is the official way to control the API state.
    // This method sets the API state, but also some other state variable (moment the API becomes connected etc.)
    public void SetControlApiState( MinerApiState apiState, string error = null )
    {
      if( this.IsBenchmarked )
        return;

      // Only a change from Disconnected to Connected sets the time; a repeated Connected keeps the
      // first stamp, so SecondsSinceInterfaceConnect counts from the real connect moment.
      if( this.ControlState != null && this.ControlState.ApiState == MinerApiState.Disconnected && apiState == MinerApiState.Connected )
      {
        // when we become API connected we need to save down the time
        // so that the later performance calculations can use this time
        this.InterfaceConnectedTimeUtc = DateTime.UtcNow;
      }

      // Error is overwritten even with null, clearing any earlier message.
      this.ControlState.ApiState = apiState;
      this.ControlState.Error    = error;
    }

    // validate that we have the basics that we require to display information about the miner
    public bool ValidateStatusUpdate( bool excludePoolCheck = false )
    {
      // True only for an enabled miner whose API is Connected and whose status holds miner, device
      // and config parts, plus the pool list unless excludePoolCheck is set; callers such as
      // IsPoolAlive then use those lists without further null checks.
      return this.Enabled &&
        this.ControlState != null && this.ControlState.ApiState == MinerApiState.Connected &&
          this.StatusUpdate != null && this.StatusUpdate.MinerStatus != null && this.StatusUpdate.DeviceStatusList != null &&
            ( this.StatusUpdate.PoolStatusList != null || excludePoolCheck ) &&
            this.StatusUpdate.ConfigStatus != null;
    }

    // validate that we have system information, which is needed to show info about process or progress.
    public bool ValidateSystemUpdate()
    {
      // Needs no API connection, only an enabled miner with a SystemStatus that reports itself
      // valid.
      return this.Enabled && this.StatusUpdate != null && this.StatusUpdate.SystemStatus != null && StatusUpdate.SystemStatus.IsValid();
    }

    // validate that we have stats status, which is needed to show eg. hashrate graphs
    public bool ValidateStatusAndStatsUpdate()
    {
      // Calls ValidateStatusUpdate with its default, so the pool list is also required here.
      return this.ValidateStatusUpdate() && this.StatusUpdate.StatsStatus != null;
    }

    public bool IsAwesomeFirmwareConfirmed()
    {
      bool result = true;

      // The null-conditional chain yields a bool?, and null == true is false, so a missing status
      // or firmware status gives false.
      return ( this.StatusUpdate ?.FirmwareStatus ?.IsAmFirmware ) == result;
    }

    public bool IsAwesomeFirmwareLicenseConfirmed()
    {
      bool result = true;

      return ( this.StatusUpdate ?.FirmwareStatus ?.HasFirmwareLicense ) == result;
    }

    public bool IsVnishFirmwareConfirmed()
    {
      bool result = true;

      return ( this.StatusUpdate ?.FirmwareStatus ?.IsVnishFirmware ) == result;
    }

    public bool IsNotAwesomeFirmwareConfirmed()
    {
      bool result = false;

      // null == false is also false, so with no firmware status this and
      // IsAwesomeFirmwareConfirmed both return false; "not confirmed" and "confirmed not" stay
      // apart.
      return ( this.StatusUpdate ?.FirmwareStatus ?.IsAmFirmware ) == result;
    }

    public bool HasRemoteProxy
    {
      get
      {
        // A host flagged IsLocal does not count as a remote proxy.
        return this.RemoteProxyHost != null && !RemoteProxyHost.IsLocal;
      }
    }

    public bool IsRunningState
    {
      get
      {
        return this.ControlState != null && this.ControlState.ApiState == MinerApiState.Connected;
      }
    }

    public bool IsHashingState
    {
      get
      {
        // The nested conditional gives true only when KHash5s is above zero and null when any part
        // is missing, and ?? false turns null into false; a KHash5s of 0 also gives false.
        return this.ControlState != null && this.ControlState.ApiState == MinerApiState.Connected &&
          ( ( this.StatusUpdate != null ? ( this.StatusUpdate.MinerStatus != null ? ( this.StatusUpdate.MinerStatus.KHash5s > 0 ? new bool? ( true ) : null ) : null ) : null ) ??
            false );
      }
    }

    // Miner started state is the first point we're able to receive devices api
    // In Process mode this is right after state has moved to Started.
    // In Generic mode is right after state is Connected, because process etc. are only loaded later.
    public bool IsStartedState
    {
      get
      {
        // True when the API is Connected whatever State holds, or when State is Connected,
        // Executing or Starting.
        return this.ControlState != null && ( this.IsRunningState ||
          this.ControlState.State == MinerState.Connected || this.ControlState.State == MinerState.Executing || this.ControlState.State == MinerState.Starting );
      }
    }

    // Miner is executing or already connected to Miner interface
    public bool IsWorkingState
    {
      get
      {
        // Unlike IsStartedState this leaves out Starting and ignores the API state.
        return this.ControlState != null && ( this.ControlState.State == MinerState.Connected || this.ControlState.State == MinerState.Executing );
      }
    }

    public bool IsPrivileged
    {
      get
      {
        // GetDeviceFeatures grants every device command when this is true.
        return this.StatusUpdate != null && this.StatusUpdate.Privileged;
      }
    }

    public virtual bool IsManagedProfitMiner()
    {
      return false;
    }

    public DeviceName GetDeviceName( DeviceType type, int id )
    {
      // List.Find returns the first match, or null when no name was set for that device.
      return this.DeviceNameList.Find( a => a.Type == type && a.ID == id );
    }

    /// <summary>
    /// Example: id 2 with a stored name "Left" gives "2: Left"; with no stored name and fallback
    /// "Board" gives "2: Board"; with neither gives "2".
    /// </summary>
    public string GetDeviceNameString( DeviceType type, int id, string fallbackName )
    {
      DeviceName deviceName = this.GetDeviceName( type, id );
      string     result     = String.Empty;
      if( deviceName != null && !String.IsNullOrEmpty( deviceName.Name ) )
      {
        result = ": " + deviceName.Name;
      }
      else if( !String.IsNullOrEmpty( fallbackName ) )
      {
        result = ": " + fallbackName;
      }
      return id.ToString() + result;
    }

    /// <summary>
    /// For a GPU on a ManagedMiner with a valid mapping the label comes from the system GPU status;
    /// if that lookup gives null, the overload returns null and the device-status label below is
    /// used.
    /// </summary>
    public string GetEffectiveDeviceName( DeviceStatus devStatus )
    {
      string result = null;

      if( devStatus.Type == DeviceType.GPU && this is ManagedMiner managedMiner )
      {
        if( managedMiner.IsValidGpuMapping() )
        {
          GpuStatus gpuStatus = managedMiner.GetSystemGpuStatus( devStatus.ID );

          result = this.GetEffectiveDeviceName( gpuStatus );
        }
      }

      if( result == null )
      {
        // Any type other than GPU is labelled ASIC, so device ID 1 named "X" gives "ASIC1: X".
        if( devStatus.Type == DeviceType.GPU )
          result = "GPU" + devStatus.ID.ToString() + ": " + devStatus.Name;
        else
          result = "ASIC" + devStatus.ID.ToString() + ": " + devStatus.Name;
      }

      return result;
    }

    /// <summary>
    /// Uses GlobalDeviceId, not the miner's device ID; example: id 0, name "Card", PciBusId 3 gives
    /// "GPU0: Card" plus the localized bus label and ": 3", and a bus ID of 0 adds nothing.
    /// </summary>
    public string GetEffectiveDeviceName( GpuStatus gpuStatus )
    {
      string result = null;

      if( gpuStatus != null )
      {
        result = "GPU" + gpuStatus.GlobalDeviceId.ToString() + ": " + gpuStatus.Name;

        if( gpuStatus.PciBusId > 0 )
        {
          result += " " + Loc.GetString( "UiCommonPciBusId" ) + ": " + gpuStatus.PciBusId.ToString();
        }
      }

      return result;
    }

    /// <summary>
    /// Whole seconds since the API connected, truncated by the cast, or -1 when no connect time was
    /// ever stamped.
    /// </summary>
    public int SecondsSinceInterfaceConnect()
    {
      if( this.InterfaceConnectedTimeUtc > DateTime.MinValue )
        return (int)( DateTime.UtcNow - this.InterfaceConnectedTimeUtc ).TotalSeconds;
      else
        return -1;
    }

    // Check if the status update that we have received has all the required data for a process based miner
    public bool ValidateProcessStatus()
    {
      // Only Managed miners can pass, because only they are expected to report ProcessStatus.
      return ( this.Type == MinerType.Managed && this.StatusUpdate != null && this.StatusUpdate.ProcessStatus != null );
    }

    /// <summary>
    /// The pool keeps a runtime pool ID per miner ID; the method returns false when status is not
    /// valid, the pool is null, this miner has no entry, or no PoolStatus has that runtime ID.
    /// </summary>
    public bool IsPoolAlive( ISinglePool pool )
    {
      if( this.ValidateStatusUpdate() && pool != null && pool.PoolRuntimeIds.TryGetValue( this.ID, out int poolId ) )
      {
        PoolStatus poolStatus = this.StatusUpdate.PoolStatusList.Find( a => a.RuntimeId == poolId );

        if( poolStatus != null )
        {
          return poolStatus.State == PoolState.Enabled;
        }
      }

      return false;
    }

    public IPoolStatus GetPoolStatus( ISinglePool pool )
    {
      // Same lookup as IsPoolAlive but returns the status itself, or null for the same failure
      // cases.
      if( this.ValidateStatusUpdate() && pool != null && pool.PoolRuntimeIds.TryGetValue( this.ID, out int poolId ) )
      {
        return this.StatusUpdate.PoolStatusList.Find( a => a.RuntimeId == poolId );
      }
      else
      {
        return null;
      }
    }

    /// <summary>
    /// Sums effective power per device as doubles and converts once at the end; an empty or missing
    /// device list gives 0.
    /// </summary>
    public int GetPowerUsage()
    {
      double result = 0;

      if( this.StatusUpdate != null && this.StatusUpdate.DeviceStatusList != null && this.StatusUpdate.DeviceStatusList.Count > 0 )
      {
        foreach( DeviceStatus device in this.StatusUpdate.DeviceStatusList )
        {
          result += this.GetEffectivePowerUsage( device );
        }

        return result.ToInt32();
      }
      else
      {
        return 0;
      }
    }

    public int GetEffectivePowerUsageInt( DeviceStatus devStatus )
    {
      return this.GetEffectivePowerUsage( devStatus ).ToInt32();
    }

    /// <summary>
    /// The system GPU sensor is tried first, but a result of 0 counts as missing and the device's
    /// PowerUsage is used; example: sensor 0 and device 150 gives 150.
    /// </summary>
    public double GetEffectivePowerUsage( DeviceStatus devStatus )
    {
      double result = 0;

      if( devStatus.Type == DeviceType.GPU && this is ManagedMiner managedMiner )
      {
        if( managedMiner.IsValidGpuMapping() )
        {
          GpuStatus gpuStatus = managedMiner.GetSystemGpuStatus( devStatus.ID );

          if( gpuStatus != null )
          {
            result = SensorValues.GetInt( gpuStatus.Power );
          }
        }
      }

      if( result == 0 )
      {
        result = devStatus.PowerUsage;
      }

      return result;
    }

    /// <summary>
    /// Any miner type; returns an empty MinAvgMax when there are no devices.
    /// </summary>
    public MinAvgMax GetDeviceTemperatures()
    {
      var result = new MinAvgMax( withSamples: false );

      if( this.StatusUpdate ?.DeviceStatusList ?.Count > 0 )
      {
        foreach( DeviceStatus device in this.StatusUpdate.DeviceStatusList )
        {
          result.AddSample( value: this.GetEffectiveDeviceTemperature( device ) );
        }
      }

      return result;
    }

    public MinAvgMax GetDeviceMemoryTemperatures()
    {
      var result = new MinAvgMax( withSamples: false );

      // Unlike GetDeviceTemperatures this needs a Managed miner and a fully valid status,
      // including pools, before it samples anything.
      if( this.Type == MinerType.Managed && this.ValidateStatusUpdate() && this.StatusUpdate.DeviceStatusList.Count > 0 )
      {
        foreach( DeviceStatus device in this.StatusUpdate.DeviceStatusList )
        {
          result.AddSample( value: this.GetEffectiveDeviceMemoryTemperature( device ) );
        }
      }

      return result;
    }

    public MinAvgMax GetDeviceHotspotTemperatures()
    {
      var result = new MinAvgMax( withSamples: false );

      if( this.Type == MinerType.Managed && this.ValidateStatusUpdate() && this.StatusUpdate.DeviceStatusList.Count > 0 )
      {
        foreach( DeviceStatus device in this.StatusUpdate.DeviceStatusList )
        {
          result.AddSample( value: this.GetEffectiveDeviceHotspotTemperature( device ) );
        }
      }

      return result;
    }

    /// <summary>
    /// Unlike GetEffectivePowerUsage, a found GPU status replaces the device value even when the
    /// sensor reads 0; the int cast truncates the result, and the memory, hotspot and fan methods
    /// below follow the same rule.
    /// </summary>
    public int GetEffectiveDeviceTemperature( DeviceStatus devStatus )
    {
      double result = ( double )devStatus.Temperature;

      if( devStatus.Type == DeviceType.GPU && this is ManagedMiner managedMiner )
      {
        if( managedMiner.IsValidGpuMapping() )
        {
          GpuStatus gpuStatus = managedMiner.GetSystemGpuStatus( devStatus.ID );

          if( gpuStatus != null )
          {
            result = SensorValues.GetInt( gpuStatus.Temperature );
          }
        }
      }

      return (int)result;
    }

    public int GetEffectiveDeviceMemoryTemperature( DeviceStatus devStatus )
    {
      double result = ( double )devStatus.MemoryTemperature;

      if( devStatus.Type == DeviceType.GPU && this is ManagedMiner managedMiner )
      {
        if( managedMiner.IsValidGpuMapping() )
        {
          GpuStatus gpuStatus = managedMiner.GetSystemGpuStatus( devStatus.ID );

          if( gpuStatus != null )
          {
            result = SensorValues.GetInt( gpuStatus.MemoryTemperature );
          }
        }
      }

      return (int)result;
    }

    public int GetEffectiveDeviceHotspotTemperature( DeviceStatus devStatus )
    {
      double result = ( double )devStatus.HotspotTemperature;

      if( devStatus.Type == DeviceType.GPU && this is ManagedMiner managedMiner )
      {
        if( managedMiner.IsValidGpuMapping() )
        {
          GpuStatus gpuStatus = managedMiner.GetSystemGpuStatus( devStatus.ID );

          if( gpuStatus != null )
          {
            result = SensorValues.GetInt( gpuStatus.HotspotTemperature );
          }
        }
      }

      return (int)result;
    }

    public int GetEffectiveDeviceFanSpeed( DeviceStatus devStatus )
    {
      double result = ( double )devStatus.FanPercent;

      if( devStatus.Type == DeviceType.GPU && this is ManagedMiner managedMiner )
      {
        if( managedMiner.IsValidGpuMapping() )
        {
          GpuStatus gpuStatus = managedMiner.GetSystemGpuStatus( devStatus.ID );

          if( gpuStatus != null )
          {
            result = SensorValues.GetInt( gpuStatus.FanPercent );
          }
        }
      }

      return (int)result;
    }

    /// <summary>
    /// Keeps samples, unlike the other temperature sets, and reads only devices that report chip
    /// temperature support.
    /// </summary>
    public MinAvgMax GetChipTemperatures()
    {
      var result = new MinAvgMax( withSamples: true );

      if( this.StatusUpdate ?.DeviceStatusList ?.Count > 0 )
      {
        foreach( DeviceStatus device in this.StatusUpdate.DeviceStatusList )
        {
          if( device.SupportsChipTemperature )
            result.AddSample( value: device.ChipTemperature.ToInt32() );
        }
      }

      return result;
    }

    /// <summary>
    /// Only External miners are read; from each device with at least four PIC values, entries 2 and
    /// 3 are collected and the overall average is converted; example: 60, 62, 64 and 66 from two
    /// devices gives 63.
    /// </summary>
    public int GetAvgPicTemperature()
    {
      int                  result     = 0;
      List<int>            allAvg     = null;
      List<DeviceStatus>   deviceList = this.StatusUpdate?.DeviceStatusList;

      allAvg = new List<int>();

      if( this.Type == MinerType.External && deviceList?.Count > 0 )
      {
        foreach( DeviceStatus device in deviceList )
        {
          if( device.PicTemperatureList?.Count >= 4 )
          {
            allAvg.Add( device.PicTemperatureList[2] );
            allAvg.Add( device.PicTemperatureList[3] );
          }
        }

        if( allAvg.Count > 0 )
        {
          result = allAvg.Average().ToInt32();
        }
      }

      return result;
    }

    public CoinBase GetSecondaryCoinIdentifier()
    {
      if( this.SecondaryAssumeCoin == null )
        return CoinBase.None;

      return this.SecondaryAssumeCoin;
    }

    /// <summary>
    /// Pipe-separated summary for logs; virtual so subtypes can add to it.
    /// </summary>
    public virtual string PrepareLog()
    {
      string result =
        String.Format(
          "{0}|{1}|{2}|{3}|{4}|{5}|{6}|{7}",
          this.Type,
          this.EngineType,
          this.DualAlgorithm,
          this.UseWorkerSuffix,
          this.WorkerSuffix,
          this.IsManagedProfitMiner().ToString(),
          this.GetHostname(),
          this.GetRemoteAgentProxy() );

      result +=
        String.Format(
          " {0} {1} {2} {3}|",
          this.GetAlgorithm(),
          this.LastStatusUpdateUtc.ToLocalTime().ToString(),
          this.Enabled,
          this.InterfaceDisconnectedTimeUtc.ToLocalTime() );

      // ControlState adds its own log text, and the access-denied flag is added only when a status
      // exists.
      result += ( this.ControlState != null ? this.ControlState.PrepareLog() : String.Empty );
      result += ( this.StatusUpdate != null ? " ACCESS DENIED=" + this.StatusUpdate.AccessDenied.ToString() : String.Empty );

      return result;
    }

    // Accessor for properties
    public string GetHostname()
    {
      // The API hostname with RemovePortPart applied.
      return this.GetHostnameForApi().RemovePortPart();
    }

    // Accessor for properties
    public string GetHostnameForDisplay()
    {
      // Cloud-connected miners show a localized label rather than a hostname.
      if( this.CloudConnected )
      {
        return Loc.GetString( "CloudConnection" );
      }
      else
      {
        return this.GetHostname();
      }
    }

    // Accessor for properties
    public string GetRemoteProxyName()
    {
      // Null when no remote proxy host is set.
      return this.RemoteProxyHost ?.Hostname;
    }

    // Accessor for properties
    public string GetRemoteProxyNameForDisplay()
    {
      // Empty when there is no proxy; a cloud-connected proxy shows its Description with a
      // localized cloud tag, any other proxy its GetDescription.
      Host host = this.RemoteProxyHost;

      if( host == null )
        return string.Empty;
      else if( host.IsCloudConnected() )
        return host.Description + " [" + Loc.GetString( "CloudConnection" ) + "]";
      else
        return host.GetDescription();
    }

    // Accessor for properties
    public string GetRemoteAgentProxy()
    {
      return this.GetRemoteProxyName().RemovePortPart();
    }

    /// <summary>
    /// True from the miner's own CloudConnected flag, or else from a cloud-connected remote proxy;
    /// no proxy gives false.
    /// </summary>
    public bool IsCloudConnected()
    {
      if( !this.CloudConnected )
      {
        return this.RemoteProxyHost ?.IsCloudConnected() ?? false;
      }

      return true;
    }

    /// <summary>
    /// The single check that the worker-name and ReplaceVariables code reads for whether the miner
    /// suffix applies.
    /// </summary>
    public bool IsEffectiveUseWorkerSuffix()
    {
      return this.UseWorkerSuffix;
    }

    /// <summary>
    /// True only for a profit ManagedMiner, a pool whose OnlineServiceType is None, and a
    /// predefined worker entry stored under the key "None".
    /// </summary>
    private bool IsEffectiveProfitMinerAndUseWorkerName( SinglePool pool )
    {
      if( this is ManagedMiner managedMiner && managedMiner.IsProfitMiner &&
        pool.OnlineServiceType == OnlineServiceType.None &&
          managedMiner.PredefinedPoolWorkerList.FindByKey( nameof( OnlineServiceType.None ) ) != null )
      {
        return true;
      }

      return false;
    }

    /// <summary>
    /// Like the check above but for any service type, with the key taken from the pool's
    /// OnlineServiceType name.
    /// </summary>
    private bool IsMinerWithCustomWorker( SinglePool pool )
    {
      if( this is ManagedMiner managedMiner && managedMiner.IsProfitMiner &&
          managedMiner.PredefinedPoolWorkerList.FindByKey( pool.OnlineServiceType.ToString() ) != null )
      {
        return true;
      }

      return false;
    }

    // Get the effective sub worker name for the miner and pool,
    // taking the predefined pool worker names and the custom profit worker overrides into account
    private string GetSubWorkerNameForMinerPool( SinglePool pool )
    {
      // Begins with the pool's own worker name; the profit-miner rules below can replace it.
      string result = pool.GetEffectiveWorkerName( this );

      // If it's a profit miner with online service type None, see if it has PredefinedPoolWorkerList values
      if( this.IsEffectiveProfitMinerAndUseWorkerName( pool ) )
      {
        ManagedMiner managedMiner = this as ManagedMiner;

        // for profit miners we always check if we have pool specific worker name
        // if we do we always use that name instead of the regular one
        string specificPoolWorker = managedMiner.PredefinedPoolWorkerList.FindByKey( pool.OnlineServiceType.ToString() );
        if( specificPoolWorker != null )
        {
          result = specificPoolWorker;
        }

        // Override the sub worker name if the custom sub worker name is used
        if( managedMiner.UseOverrideCustomProfitWorker )
        {
          if( managedMiner.OverrideCustomProfitWorkerList?.Count > 0 )
          {
            // Consider only first worker name (main worker name)
            // We use it to compare with the pool url
            string mainWorkerName = managedMiner.OverrideCustomProfitWorkerList[0].Key;

            if( !String.IsNullOrEmpty( mainWorkerName ) && !String.IsNullOrEmpty( pool.Url ) && pool.Url.Contains( mainWorkerName ) )
            {
              result = managedMiner.OverrideCustomProfitWorkerList[0].Value;
            }
          }
        }
      }

      return result;
    }

    // Get the wallet address of the custom predefined pool
    // Returns the wallet address of the pool otherwise
    private string GetPredefinedWalletAddressForMinerPool( SinglePool pool )
    {
      // The pool wallet, replaced by the predefined entry for the pool's service type when the
      // miner is a profit miner that has one.
      string result = pool.WalletAddress;

      // If it's a profit miner with a predefined worker for the online service type, use that value instead
      if( this.IsMinerWithCustomWorker( pool ) )
      {
        ManagedMiner managedMiner = this as ManagedMiner;

        string startProfitWalletPool = managedMiner.PredefinedPoolWorkerList.FindByKey( pool.OnlineServiceType.ToString() );
        if( startProfitWalletPool != null )
        {
          result = startProfitWalletPool;
        }
      }

      return result;
    }

    // Get the effective worker name for the pool.
    // If no worker name is found and the wallet is not preferred, the wallet can be used as fallback.
    public string GetEffectiveWorkerName( SinglePool pool, bool preferWallet = false, bool canFallbackToWallet = true )
    {
      // First pass honours preferWallet; if it returns empty with preferWallet false, a second
      // pass with preferWallet true runs unless canFallbackToWallet is false; example: an
      // online-service pool returns empty at first, then gets the wallet-based name.
      string result = GetEffectiveWorkerNameInternal( pool, preferWallet );

      // If the result is empty and we don't prefer wallet, now use the wallet
      if( String.IsNullOrEmpty( result ) && !preferWallet )
      {
        if( canFallbackToWallet )
        {
          result = this.GetEffectiveWorkerNameInternal( pool, preferWallet: true );
        }
      }

      return result;
    }

    private string GetEffectiveWorkerNameInternal( SinglePool pool, bool preferWallet )
    {
      // A null pool gives null from both passes, so the public method returns null.
      if( pool == null )
        return null;

      // Pools with an online service give an empty name unless the wallet is preferred, which
      // sends GetEffectiveWorkerName to its wallet pass.
      if( pool.OnlineServiceType != OnlineServiceType.None && !preferWallet )
      {
        return String.Empty;
      }

      // Start with the wallet address when it is preferred
      string result = null;
      // Sources are tried in order: pool wallet or predefined wallet when preferring the wallet,
      // then the profit-miner sub worker, then the pool's own worker name.
      if( preferWallet && !String.IsNullOrEmpty( pool.WalletAddress ) )
      {
        result = pool.WalletAddress;
      }

      if( preferWallet && IsMinerWithCustomWorker( pool ) )
      {
        result = GetPredefinedWalletAddressForMinerPool( pool );
      }

      if( String.IsNullOrEmpty( result ) && IsEffectiveProfitMinerAndUseWorkerName( pool ) )
      {
        result = GetSubWorkerNameForMinerPool( pool );
      }

      if( String.IsNullOrEmpty( result ) )
      {
        result = pool.GetEffectiveWorkerName( this );
      }

      // The miner suffix is applied only when it is enabled and the pool does not ignore miner
      // worker names.
      if( this.IsEffectiveUseWorkerSuffix() && !pool.IgnoreMinerWorkerName )
      {
        string poolWorkerBase = SinglePool.GetPoolWorkerBase( result, pool.GetNameSeparator() );

        // When preferring a set wallet, the base is used even if it is empty; otherwise an empty
        // base leaves the result as it was.
        if( !String.IsNullOrEmpty( pool.WalletAddress ) && preferWallet )
        {
          result = GetEffectiveWorkerNameInternalForDifferences( pool, SinglePool.GetPoolWorkerBase( result, pool.GetNameSeparator() ) );
        }
        else if( !String.IsNullOrEmpty( poolWorkerBase ) )
        {
          result = GetEffectiveWorkerNameInternalForDifferences( pool, poolWorkerBase );
        }
      }

      // Replace any remaining variables
      result = this.ReplaceVariables( result );

      return result;
    }

    // Combine the worker base with the miner based worker name
    private string GetEffectiveWorkerNameInternalForDifferences( SinglePool pool, string poolWorkerBase )
    {
      // Joins a worker base with the miner's part, either by filling the API_WORKER_NAME
      // placeholder or by appending it after the pool's separator.
      string effectiveMinerWorkerName = string.Empty;

      if( this.IsEffectiveProfitMinerAndUseWorkerName( pool ) )
      {
        string startWorkerName = this.GetSubWorkerNameForMinerPool( pool );
        poolWorkerBase = SinglePool.GetPoolWorkerBase( startWorkerName, pool.GetNameSeparator() );

        // Text after the last separator becomes the miner part; if the separator is '.',
        // "wallet.rig1" gives index 6 and "rig1", while a separator at index 0 or none leaves the
        // part empty.
        int poolStartSeparatorIndex = startWorkerName.LastIndexOf( pool.GetNameSeparator() );
        if( poolStartSeparatorIndex > 0 )
        {
          effectiveMinerWorkerName = startWorkerName.Substring( poolStartSeparatorIndex + 1 );
        }
      }

      // Falls back to the pool's own worker base when no base was passed in or found.
      if( poolWorkerBase == null )
      {
        poolWorkerBase = pool.GetWorkerBase();
      }

      // Miner worker name has higher priority than pool and predefined worker name only if it has been entered.
      if( !pool.IgnoreMinerWorkerName && this.WorkerSuffix != null )
      {
        effectiveMinerWorkerName = this.WorkerSuffix;
      }

      effectiveMinerWorkerName = ReplaceVariables( effectiveMinerWorkerName );

      // Apply enable worker name for each miner option to replace/remove old worker name in original worker name
      if( this.IsEffectiveUseWorkerSuffix() && poolWorkerBase.Contains( Entities.Constants.API_WORKER_NAME ) )
      {
        return poolWorkerBase.Replace( Entities.Constants.API_WORKER_NAME, effectiveMinerWorkerName );
      }
      else
      {
        if( string.IsNullOrEmpty( effectiveMinerWorkerName ) )
        {
          return poolWorkerBase;
        }
        else
        {
          return poolWorkerBase + pool.GetNameSeparator() + effectiveMinerWorkerName;
        }
      }
    }

    /// <summary>
    /// A profit ManagedMiner with UseCustomPoolWorker always gets CustomPoolWallet, even when that
    /// value is empty; everyone else gets the pool wallet.
    /// </summary>
    public string GetEffectivePoolWalletAddress( SinglePool pool )
    {
      if( this is ManagedMiner managedMiner && managedMiner.IsProfitMiner && managedMiner.UseCustomPoolWorker )
      {
        return managedMiner.CustomPoolWallet;
      }

      return pool.WalletAddress;
    }

    // Replace any parameters in a string.
    public string ReplaceVariables( string input, bool forceReplace = false ) // need to use force in dual mining sometimes
    {
      // Miner variables are replaced first, then the worker suffix placeholder is filled or
      // removed; forceReplace makes that second step fill it even when the suffix option is off.
      input = VariableReplacer.Instance.ForMiner( input, this );

      // Apply worker name suffix value to string if it has been set
      bool enableMinerWorkerNameSuffix = this.IsEffectiveUseWorkerSuffix() | forceReplace;
      input = VariableReplacer.Instance.ForMinerWorkerReplaceOrRemove( input, this.WorkerSuffix, enableMinerWorkerNameSuffix );

      return input;
    }

    public string GetEffectivePoolPasswordOrX( SinglePool pool )
    {
      // "x" is returned when the pool has no password; a set password gets its variables replaced
      // with force on.
      string result = "x";

      if( pool != null && !String.IsNullOrEmpty( pool.PlainWorkerPassword ) )
      {
        result = ReplaceVariables( pool.PlainWorkerPassword, true );
      }

      return result;
    }

    /// <summary>
    /// The prefix is added only when a password exists, so with no password the result is empty,
    /// not the prefix alone.
    /// </summary>
    public string GetEffectivePoolPasswordOrBlank( SinglePool pool, string prefix )
    {
      string result = String.Empty;

      if( pool != null && !String.IsNullOrEmpty( pool.PlainWorkerPassword ) )
      {
        result = ReplaceVariables( pool.PlainWorkerPassword, true );
        result = prefix + result;
      }

      return result;
    }

    /// <summary>
    /// Privileged status grants all device commands; otherwise only the HandleShareDll engine gets
    /// the two cutboard power commands, and any other engine gets none.
    /// </summary>
    public DeviceCommandType GetDeviceFeatures()
    {
      DeviceCommandType result = DeviceCommandType.None;

      if( this.IsPrivileged )
      {
      	result = DeviceCommandType.All;
      }
      else if( this.EngineType == Entities.Constants.EngineType.HandleShareDll.ToString() )
      {
      	result = DeviceCommandType.CutboardPower | DeviceCommandType.ResetCutboardPower;
      }

      return result;
    }

    /// <summary>
    /// Example: API host "Rig-01:4028" with SshPort 22 gives "rig-01:22", if RemovePortPart strips
    /// the ":4028".
    /// </summary>
    public string GetSshHostname()
    {
      return this.GetHostname().ToLower() + ":" + this.SshPort.ToString();
    }

    // Check that possible statistics updated and other monitoring system have received updates
    // so we know to be more relaxed in our warnings and alarm displays
    public bool IsUpAndRunningSomeTime()
    {
      // External miners count as running without a process state; managed ones must be Connected
      // or Executing.
      bool isUpAndRunning = this.Type == MinerType.External || this.IsWorkingState;

      // Needs over 60 s since start and either over 60 s since the API connected, or over 120 s
      // since start with no connect time; example: start 130 s and never stamped passes, start 90
      // s and connected 30 s ago fails.
      return
        ( this.ValidateStatusUpdate() && this.StatusUpdate.MinerStatus.SecondsSinceStart > 60 ) &&
            isUpAndRunning &&
              ( this.SecondsSinceInterfaceConnect() > 60 || ( this.StatusUpdate.MinerStatus.SecondsSinceStart > 120 && this.SecondsSinceInterfaceConnect() == -1 ) );
    }

    // Get current algoritms as detected from autodetection if miner has not started
    // or algorithm as reported from the configuration if started
    public string GetCurrentAlgorithm()
    {
      // Order is the assumed coin's algorithm, then GetAlgorithm, then LastKnownAlgorithm, each
      // skipped when empty or NO_DATA; the result can still be NO_DATA or null.
      string result = this.PrimaryAssumeCoin != null ? this.PrimaryAssumeCoin.Algorithm : null;

      if( String.IsNullOrEmpty( result ) || result == Entities.Constants.NO_DATA )
      {
        result = this.GetAlgorithm();
      }

      if( String.IsNullOrEmpty( result ) || result == Entities.Constants.NO_DATA )
      {
        if( !String.IsNullOrEmpty( this.LastKnownAlgorithm ) )
        {
          result = this.LastKnownAlgorithm;
        }
      }

      return result;
    }

    public bool HasApiHostname
    {
      get
      {
        return !String.IsNullOrEmpty( this.GetHostnameForApi() );
      }
    }

    public string HostnameWithoutDefaultPort()
    {
      return RemoveAnyDefaultPort( this.GetHostnameForApi() );
    }

    /// <summary>
    /// Lower-cases first, then drops port 4028 if present; a null hostname stays null through the
    /// null-conditional.
    /// </summary>
    public static string RemoveAnyDefaultPort( string hostname )
    {
      return NetHelper.RemoveAnyDefaultPort( hostname ?.ToLower(), DefaultApiPortNumber );
    }

    public bool IsDualConf()
    {
      return IsDualConf( this );
    }

    public static bool IsDualConf( MinerBase miner )
    {
      return !String.IsNullOrEmpty( miner.DualAlgorithm ) && miner.DualAlgorithm != Entities.Constants.NO_DATA;
    }

    public bool IsClassic
    {
      get
      {
        return IsClassicEngine( this.EngineType );
      }
    }

    /// <summary>
    /// The comparisons are exact and case-sensitive, so "sgminer" would not match.
    /// </summary>
    public static bool IsSgminer( string engineType )
    {
      return engineType == "Sgminer" || engineType == "SgminerAM" || engineType == "CCMineSgminer" || engineType == "nheqminer";
    }

    public static bool IsCgminerAsic( string engineType )
    {
      return engineType == "Cgminer" || engineType == "CGMinerAM" || engineType == "Bfgminer";
    }

    public static bool IsCgminerCompatible( string engineType )
    {
      return IsCgminerAsic( engineType ) || IsSgminer( engineType );
    }

    /// <summary>
    /// Classic means a Cgminer-type ASIC engine, a Sgminer-family engine, or "Xmrstak".
    /// </summary>
    public static bool IsClassicEngine( string engineType )
    {
      return IsCgminerAsic( engineType ) || engineType == "Xmrstak" || IsSgminer( engineType );
    }

    public string GetCachedDescription()
    {
      return this.cachedDescription;
    }

    /// <summary>
    /// A non-local remote proxy comes first, then the ManagedMiner's own Host; any other miner
    /// without a proxy gets null.
    /// </summary>
    public Host GetEffectiveHost()
    {
      if( this.HasRemoteProxy )
      {
        return this.RemoteProxyHost;
      }

      if( this is ManagedMiner managedMiner && managedMiner.Host != null )
      {
        return managedMiner.Host;
      }

      return null;
    }
  }
}
