/*
 * Models a miner of type External that is identified by a hostname, and serializes through
 * DataContract and protobuf field numbers. Algorithm, EnabledTimeUtc and the template flags carry
 * no DataMember or ProtoMember attributes, so those two serializers skip them. The copy
 * constructor, CopyFromClone and CopyFromTemplate all go through CopyTo. Its fromTemplate flag
 * makes it keep per-device fields and, unless the template opts in, credentials. The Get*Features
 * methods build command flag sets from license, enabled state, control state, engine type and
 * proxy status. UpdateLinkedObjects resolves the proxy host by id and refreshes the description
 * cache that GetDescription feeds.
 */
using CaldeRia.Infrastructure.Components;
using CaldeRia.Infrastructure.Components.Currency;
using CaldeRia.Infrastructure.Components.Rules;
using CaldeRia.Infrastructure.Contracts.Commands;
using CaldeRia.Infrastructure.Contracts.Hosts;
using CaldeRia.Infrastructure.Contracts.System;
using CaldeRia.Infrastructure.Entities;
using CaldeRia.Localization;
using GARVARO.Infrastructure.Collection;
using GARVARO.Infrastructure.Crypto;
using GARVARO.Infrastructure.ReleaseManagement;
using GARVARO.Infrastructure.Utils;
using ProtoBuf;
using System;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace CaldeRia.Infrastructure.Contracts.Miner
{
    [Serializable]
    [DataContract]
    [ProtoContract]
    public class ExternalMiner : MinerBase, IConfigurable<ExternalMiner>
    {
        /// <summary>
        /// Ids at or above this value mark external miners, and GetDisplayId subtracts it.
        /// </summary>
        [XmlIgnore]
        public const int FirstId = 1000000000;

        /// <summary>
        /// Init gives a new miner the External type, the GOLANG engine, algorithm "unknown", the
        /// worker-suffix template flag and web commands.
        /// </summary>
        public ExternalMiner()
        {
            Init();
        }

        public ExternalMiner(ExternalMiner copy)
            : base(copy)
        {
            // Init runs before CopyTo so the copied values overwrite its defaults.
            Init();
            // Source is the argument and target is this; fromTemplate defaults to false, so
            // hostname and credentials are copied too.
            CopyTo(copy, this);
        }

        [DataMember]
        [ProtoMember(1)]
        public string Hostname { get; set; }

        [DataMember]
        [ProtoMember(2)]
        [global::System.ComponentModel.DefaultValue(false)]
        public bool AvalonSpecifyMiner { get; set; }

        [DataMember]
        [ProtoMember(3)]
        [global::System.ComponentModel.DefaultValue(0)]
        public int AvalonAucId { get; set; }

        [DataMember]
        [ProtoMember(4)]
        [global::System.ComponentModel.DefaultValue(0)]
        public int AvalonMinerId { get; set; }

        [DataMember]
        [ProtoMember(5)]
        [global::System.ComponentModel.DefaultValue(false)]
        public bool UseCustomWebCredentials { get; set; }

        [DataMember]
        [ProtoMember(6)]
        public string WebUsername { get; set; }

        [DataMember]
        [ProtoMember(7)]
        public string WebEncryptedPassword { get; set; }

        /// <summary>
        /// Holds no value of its own: reading decrypts WebEncryptedPassword and writing replaces it
        /// with the encrypted form, so only the encrypted string is serialized.
        /// </summary>
        [XmlIgnore]
        public string WebPlainPassword
        {
            get { return SimpleAES.Decrypt(WebEncryptedPassword); }
            set { WebEncryptedPassword = SimpleAES.Encrypt(value); }
        }

        [DataMember]
        [ProtoMember(8)]
        public bool CommandsViaWeb { get; set; }

        [DataMember]
        [ProtoMember(9)]
        public AsicHardwareType AsicHardware { get; set; }

        [DataMember]
        [ProtoMember(10)]
        public string LinkedHostname { get; set; }

        /// <summary>
        /// Init sets this to "unknown", and GetAlgorithm returns it unchanged.
        /// </summary>
        public string Algorithm {
            get;
            set;
        }

        public DateTime EnabledTimeUtc
        {
            get;
            set;
        }

        [global::System.ComponentModel.DefaultValue(false)]
        public bool EnableProfitSwitching { get; set; }

        /// <summary>
        /// CopyTo copies this flag, but CopyFromTemplate clears it afterwards so a miner filled
        /// from a template does not become a template.
        /// </summary>
        [global::System.ComponentModel.DefaultValue(false)]
        public bool IsTemplate
        {
            get;
            set;
        }

        /// <summary>
        /// When true on a template, CopyFromTemplate also takes the template's worker suffix
        /// settings; Init sets it to true.
        /// </summary>
        public bool HasTemplateWorkerSuffix
        {
            get;
            set;
        }

        /// <summary>
        /// When true on a template, web and SSH credentials are copied from it; otherwise the
        /// target keeps its own.
        /// </summary>
        [global::System.ComponentModel.DefaultValue(false)]
        public bool HasTemplateCredentials
        {
            get;
            set;
        }

        private void Init()
        {
            Type = MinerType.External;

            EngineType = APIEngineType.GOLANG;

            Algorithm = "unknown";

            HasTemplateWorkerSuffix = true;
            CommandsViaWeb = true;
        }

        /// <summary>
        /// Example: 999999999 gives false, 1000000000 gives true.
        /// </summary>
        public static bool IsExternalByIdNumber(int id)
        {
            return (id >= FirstId);
        }

        public ExternalMiner Clone()
        {
            return new ExternalMiner(this);
        }

        /// <summary>
        /// Base fields are copied first, then this class's fields through CopyTo with fromTemplate
        /// false, the same as the copy constructor.
        /// </summary>
        public void CopyFromClone(ExternalMiner clone)
        {
            base.CopyFromClone(clone);
            CopyTo(clone, this);
        }

        /// <summary>
        /// With fromTemplate true it skips device-specific fields: Hostname, the three Avalon
        /// values and LinkedHostname. It also skips web credentials unless
        /// source.HasTemplateCredentials is set. Every other field listed is copied in both modes.
        /// </summary>
        private void CopyTo(ExternalMiner source, ExternalMiner target, bool fromTemplate = false)
        {
            if (!fromTemplate)
            {
                target.Hostname = source.Hostname;
            }

            target.Algorithm = source.Algorithm;
            target.EngineType = source.EngineType;
            target.DualAlgorithm = source.DualAlgorithm;

            target.EnableProfitSwitching = source.EnableProfitSwitching;

            if (!fromTemplate)
            {
                target.AvalonSpecifyMiner = source.AvalonSpecifyMiner;
                target.AvalonAucId = source.AvalonAucId;
                target.AvalonMinerId = source.AvalonMinerId;
            }

            if (!fromTemplate || source.HasTemplateCredentials)
            {
                target.UseCustomWebCredentials = source.UseCustomWebCredentials;
                target.WebUsername = source.WebUsername;
                target.WebEncryptedPassword = source.WebEncryptedPassword;
            }

            target.CommandsViaWeb = source.CommandsViaWeb;
            target.AsicHardware = source.AsicHardware;

            if (!fromTemplate)
            {
                target.LinkedHostname = source.LinkedHostname;
            }

            // The template flags are copied even from a template; CopyFromTemplate then resets
            // IsTemplate.
            target.IsTemplate = source.IsTemplate;
            target.HasTemplateWorkerSuffix = source.HasTemplateWorkerSuffix;
            target.HasTemplateCredentials = source.HasTemplateCredentials;
        }

        /// <summary>
        /// Applies a template's shared settings and keeps this miner's identity. Besides CopyTo, it
        /// copies base-class fields such as the status interval, profit profile and SSH port, gated
        /// by the same template flags.
        /// </summary>
        public void CopyFromTemplate(ExternalMiner template)
        {
            CopyTo(template, this, true);

            StatusQueryInterval = template.StatusQueryInterval;

            if (template.HasTemplateWorkerSuffix)
            {
                UseWorkerSuffix = template.UseWorkerSuffix;
                WorkerSuffix = template.WorkerSuffix;
            }

            ProfitProfileId = template.ProfitProfileId;
            ProfitProfileType = template.ProfitProfileType;

            SshPort = template.SshPort;

            if (template.HasTemplateCredentials)
            {
                UseCustomSshCredentials = template.UseCustomSshCredentials;
                SshUsername = template.SshUsername;
                SshEncryptedPassword = template.SshEncryptedPassword;
            }

            // Takes the template's rule data through its Clone, or a new empty MinerRuleData when
            // the template has none.
            RuleData = template.RuleData?.Clone() ?? new MinerRuleData();

            IsTemplate = false;
        }

        /// <summary>
        /// The prefix is added only when the provider asks for proxy names and a remote proxy
        /// exists. It uses the proxy's description, or its hostname when the proxy is not cloud
        /// connected. Example: proxy description "Rack A" and Description "S9" give "[Rack A] S9".
        /// </summary>
        public override string GetDescription()
        {
            var prefix = string.Empty;
            
            if ((CollectionsProvider?.IsMinerAppendProxyName ?? false) && HasRemoteProxy)
            {
                if (!string.IsNullOrEmpty(RemoteProxyHost?.Description))
                {
                    prefix = RemoteProxyHost?.Description;
                }
                else if (RemoteProxyHost?.IsCloudConnected() != true)
                {
                    prefix = RemoteProxyHost?.GetHostnameNoDefaultPort();
                }

                if (!string.IsNullOrEmpty(prefix))
                {
                    prefix = "[" + prefix + "] ";
                }
            }

            if (!string.IsNullOrEmpty(Description))
            {
                return prefix + Description;
            }
            else
            {
                // With no Description, it falls back to the host description passed through
                // NetHelper.RemovePortPart.
                return prefix + NetHelper.RemovePortPart(GetHostDescription());
            }
        }

        /// <summary>
        /// A cloud-connected miner shows a localized label instead of its hostname; with no
        /// hostname the result is an empty string, not null.
        /// </summary>
        public override string GetHostDescription()
        {
            var imei = string.Empty;

            if (CloudConnected)
            {
                imei = Loc.GetString("CloudConnected");
            }
            else if (Hostname != null)
            {
                imei = Hostname;
            }

            return imei;
        }

        /// <summary>
        /// An upgrade is offered only for a remote, non-local proxy whose version state is
        /// Outdated.
        /// </summary>
        private bool UpgradeCondition()
        {
            return (RemoteProxyHost != null) && (!RemoteProxyHost.IsLocal) && (RemoteProxyHost.VersionState == VersionState.Outdated);
        }

        /// <summary>
        /// The ASIC upgrade depends on nothing but the cloud connection.
        /// </summary>
        private bool UpgradeAsicCondition()
        {
            if (CloudConnected)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Example: ID 1000000005 gives 5.
        /// </summary>
        public int GetDisplayId()
        {
            return ID - FirstId;
        }

        public override string ToString()
        {
            return "[ExternalMiner ID " + GetDisplayId().ToString() + " " + GetDescription() + "]";
        }

        /// <summary>
        /// Requires an API in the Connected state with no pending command, a classic miner and a
        /// privileged last status update. A missing ControlState or StatusUpdate gives false.
        /// </summary>
        private bool RestartPoolFeaturesAllowed()
        {
            if (ControlState != null && !ControlState.PendingCommand && 
                ControlState.ApiState == MinerApiState.Connected &&
                IsClassic &&
                (StatusUpdate?.Privileged ?? false))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Whatsminer hardware gets Restart even when the pool conditions fail.
        /// </summary>
        private bool MiscRestartFeaturesAllowed()
        {
            return RestartPoolFeaturesAllowed() || AsicHardware == AsicHardwareType.Whatsminer;
        }

        /// <summary>
        /// Starts from a set of commands that are added without conditions. Further commands need a
        /// license and enabled state, no pending command, the started state, a valid status update
        /// or a proxy. Exactly one of EnableExternal and DisableExternal is set, matching Enabled.
        /// </summary>
        public override MinerFeatureWrapper GetEnabledFeatures()
        {
            MinerCommandType mf = MinerCommandType.Remove | MinerCommandType.Properties | MinerCommandType.EditProfitProfile | 
                MinerCommandType.BulkEdit | MinerCommandType.Tags | MinerCommandType.MiningHistory | 
                MinerCommandType.FirmwareMiningProfile | MinerCommandType.ChangeExternalTemplate;

            if (!MissingLicense && Enabled)
            {
                mf |= MinerCommandType.Reboot;

                if (RestartPoolFeaturesAllowed())
                {
                    mf |= MinerCommandType.Restart | MinerCommandType.PoolSwitch | MinerCommandType.PoolAdd;
                }

                if (EngineType == APIEngineType.GOLANG || EngineType == APIEngineType.CGMINER_FORK)
                {
                    mf |= MinerCommandType.PauseMining | MinerCommandType.ResumeMining | MinerCommandType.DefaultPools;
                }

                if (MiscRestartFeaturesAllowed())
                {
                    mf |= MinerCommandType.Restart;
                }
            }

            if (ControlState != null && !ControlState.PendingCommand)
            {
                if (UpgradeCondition())
                {
                    mf |= MinerCommandType.Upgrade;
                }

                if (UpgradeAsicCondition())
                {
                    mf |= MinerCommandType.UpgradeAsic;
                }
            }

            if (IsStartedState)
            {
                mf |= MinerCommandType.ViewDetails;
            }

            if (ValidateStatusUpdate(false))
            {
                mf |= MinerCommandType.DefineCoin;
            }

            // Proxy switching requires that the miner is not cloud connected and that the
            // provider's host list holds at least one remote proxy.
            if (!CloudConnected && HasProviderRemoteProxy())
            {
                mf |= MinerCommandType.RemoteProxySwitch;
            }

            if (Enabled)
            {
                mf |= MinerCommandType.DisableExternal;
            }
            else
            {
                mf |= MinerCommandType.EnableExternal;
            }

            return new MinerFeatureWrapper(mf);
        }

        /// <summary>
        /// Unlike GetEnabledFeatures, it skips the license, enabled and pending-command checks. So
        /// Reboot, EnableExternal and DisableExternal are always included.
        /// </summary>
        public override MinerFeatureWrapper GetVisibleFeatures()
        {
            MinerCommandType mf = MinerCommandType.Remove | MinerCommandType.Reboot | MinerCommandType.EnableExternal | 
                MinerCommandType.DisableExternal | MinerCommandType.Properties | MinerCommandType.ViewDetails | 
                MinerCommandType.DefineCoin | MinerCommandType.EditProfitProfile | MinerCommandType.BulkEdit | MinerCommandType.Tags | 
                MinerCommandType.MiningHistory | MinerCommandType.ChangeExternalTemplate;

            if (RestartPoolFeaturesAllowed())
            {
                mf |= MinerCommandType.PoolSwitch | MinerCommandType.PoolAdd;
            }

            if (MiscRestartFeaturesAllowed())
            {
                mf |= MinerCommandType.Restart;
            }

            if (UpgradeCondition())
            {
                mf |= MinerCommandType.Upgrade;
            }

            if (UpgradeAsicCondition())
            {
                mf |= MinerCommandType.UpgradeAsic;
            }

            if (HasProviderRemoteProxy())
            {
                mf |= MinerCommandType.RemoteProxySwitch;
            }

            if (EngineType == APIEngineType.GOLANG || EngineType == APIEngineType.CGMINER_FORK)
            {
                mf |= MinerCommandType.FirmwareMiningProfile | MinerCommandType.PauseMining | MinerCommandType.ResumeMining | MinerCommandType.DefaultPools;
            }

            return new MinerFeatureWrapper(mf);
        }

        /// <summary>
        /// A fixed set in which only the proxy lookup depends on state.
        /// </summary>
        public override MinerFeatureWrapper GetMultiFeatures()
        {
            MinerCommandType mf = MinerCommandType.Remove | MinerCommandType.Restart |
                        MinerCommandType.Reboot | MinerCommandType.PoolSwitch | MinerCommandType.EnableExternal |
                        MinerCommandType.DisableExternal | MinerCommandType.UpgradeAsic | MinerCommandType.RemoteProxySwitch | MinerCommandType.PoolAdd | MinerCommandType.BulkEdit | MinerCommandType.Tags |
                        MinerCommandType.MiningHistory | MinerCommandType.FirmwareMiningProfile | MinerCommandType.ChangeExternalTemplate |
                        MinerCommandType.PauseMining | MinerCommandType.ResumeMining | MinerCommandType.DefaultPools;

            if (HasProviderRemoteProxy())
            {
                mf |= MinerCommandType.RemoteProxySwitch;
            }

            return new MinerFeatureWrapper(mf);
        }
        
        /// <summary>
        /// Prioritizing and switching to a single pool need privileged access; Save also needs a
        /// running, classic miner.
        /// </summary>
        public override PoolCommandType GetPoolFeatures()
        {
            var r = PoolCommandType.None;

            if (IsPrivileged)
            {
                r |= PoolCommandType.PrioritizePool;
            }

            if (IsPrivileged)
            {
                r |= PoolCommandType.SwitchToSingle;
            }

            if (IsRunningState && IsPrivileged && IsClassic)
            {
                r |= PoolCommandType.Save;
            }

            return r;
        } 

        /// <summary>
        /// Searches the provider's whole host list, not this miner's own proxy; returns false when
        /// there is no provider.
        /// </summary>
        private bool HasProviderRemoteProxy()
        {
            return (CollectionsProvider?.HostList.FirstOrDefault(host => host.IsRemoteProxy) != null);
        }

        /// <summary>
        /// Never returns null: when no coin is assumed, the result is CoinBase.None.
        /// </summary>
        public override CoinBase GetCurrentCoinIdentifier()
        {
            if (PrimaryAssumeCoin == null)
            {
                return CoinBase.None;
            }
            else
            {
                return PrimaryAssumeCoin;
            }
        }

        public override string GetHostnameForApi()
        {
            return Hostname;
        }

        public override string GetAlgorithm()
        {
            return Algorithm;
        }

        /// <summary>
        /// An id that no longer resolves, or a missing provider, resets RemoteProxyHostId to 0 so
        /// later calls skip the lookup. The description is re-cached afterwards because
        /// GetDescription may prefix the proxy name. Returns whether a proxy is now linked.
        /// </summary>
        public override bool UpdateLinkedObjects()
        {
            if (RemoteProxyHostId > 0)
            {
                RemoteProxyHost = CollectionsProvider?.GetCurrentHost(RemoteProxyHostId);

                if (RemoteProxyHost == null)
                {
                    RemoteProxyHostId = 0;
                }
            }
            else
            {
                RemoteProxyHost = null;
            }

            cachedDescription = GetDescription();
            return (RemoteProxyHost != null);
        }

        /// <summary>
        /// A non-local proxy with a known status decides the state. Otherwise a cloud miner without
        /// cloud metadata reports None, and every other case reports Running.
        /// </summary>
        public override ServiceState GetServiceState()
        {
            if (RemoteProxyHost?.ServiceStatus != null && !RemoteProxyHost.IsLocal)
            {
                return RemoteProxyHost.ServiceStatus.State;
            }

            if (CloudConnected && (StatusUpdate?.CloudMetaData == null))
            {
                return ServiceState.None;
            }

            return ServiceState.Running;
        }

        /// <summary>
        /// Offline when there is no control state, the API is not connected, or GetServiceState is
        /// not Running.
        /// </summary>
        public override bool IsOffline()
        {
            return (ControlState == null) ||
                   (ControlState.ApiState != MinerApiState.Connected) ||
                   (GetServiceState() != ServiceState.Running);
        }
    }
}
