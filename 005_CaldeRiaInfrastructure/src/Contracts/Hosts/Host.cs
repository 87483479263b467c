/*
 * Holds one machine that runs managed miners: its name, encrypted password, discovery and proxy
 * settings, and runtime status. Clone (through the copy constructor) and CopyFromClone both go
 * through CHelper, so that one method decides which fields a copy keeps. Hostname comparisons go
 * through GetHostnameNoDefaultPort, which drops an explicit default management port so that a bare
 * name and the same name with that port compare as equal.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.Settings;
using CaldeRia.Infrastructure.Contracts.System;
using CaldeRia.Infrastructure.Entities;
using CaldeRia.Infrastructure.Shared.Helpers;
using CaldeRia.Localization;
using CaldeRia.Localization.Hosts;
using ProtoBuf;
using GARVARO.Infrastructure.Crypto;
using GARVARO.Infrastructure.ReleaseManagement;
using GARVARO.Infrastructure.Utils;

namespace CaldeRia.Infrastructure.Contracts.Hosts
{
    [Serializable]
    [DataContract]
    [ProtoContract]
    public class Host : Configurable<Host>, IHost
    {
        public const string LocalHost = "localhost";
        public const int NoneId = -1;

        /// <summary>
        /// Shared instance for the local machine, with ID 1 and IsLocal set, so CanRemove returns
        /// false for it.
        /// </summary>
        public static Host HostLocal = new Host { Description = Text.Local_Host, IsLocal = true, Hostname = Text.Localhost, ID = 1 };

        /// <summary>
        /// New hosts start enabled and marked as Windows, with status and settings objects already
        /// created rather than null.
        /// </summary>
        public Host()
        {
            Enabled = true;
            ServiceStatus = new ServiceStatus();
            DiscoverySettings = new DiscoverySettings();
            RemoteProxySettings = new RemoteProxySettings();
            IsWindows = true;
        }

        /// <summary>
        /// Applies the same defaults as the parameterless constructor, then lets CHelper overwrite
        /// the fields it copies. Members that CHelper does not copy, such as ServiceStatus and
        /// Version, keep the fresh defaults.
        /// </summary>
        public Host(Host copy)
        {
            Enabled = true;
            ServiceStatus = new ServiceStatus();
            DiscoverySettings = new DiscoverySettings();
            RemoteProxySettings = new RemoteProxySettings();
            IsWindows = true;
            CHelper(copy, this);
        }

        /// <summary>
        /// ProtoMember numbers are protobuf wire tags, so renumbering or reusing one breaks reading
        /// data written with the old numbers.
        /// </summary>
        [DataMember]
        [ProtoMember(1)]
        public string Description { get; set; }
        [DataMember]
        [ProtoMember(2)]
        public string Hostname { get; set; }
        [DataMember]
        [ProtoMember(3)]
        public bool IsLocal { get; set; }
        [DataMember]
        [ProtoMember(4)]
        public bool IsRemoteProxy { get; set; }
        [DataMember]
        [ProtoMember(5)]
        public bool Enabled { get; set; }
        [XmlIgnore]
        public ServiceStatus ServiceStatus { get; set; }
        [XmlIgnore]
        public ServiceStatus CloudConnectServiceStatus { get; set; }
        [XmlIgnore]
        public string Version { get; set; }
        [XmlIgnore]
        public VersionState VersionState { get; set; }
        [DataMember]
        [ProtoMember(6)]
        public string EncryptedPassword { get; set; }
        [DataMember]
        [ProtoMember(7)]
        public DiscoverySettings DiscoverySettings { get; set; }
        [DataMember]
        [ProtoMember(8)]
        public RemoteProxySettings RemoteProxySettings { get; set; }
        [DataMember]
        [ProtoMember(9)]
        public bool DisableFanPowerControl { get; set; }

        /// <summary>
        /// Only EncryptedPassword is serialized. This property decrypts on every read and encrypts
        /// on every write, so the object never stores the plain value.
        /// </summary>
        [XmlIgnore]
        public string PlainPassword
        {
            get
            {
                return SimpleAES.Decrypt(EncryptedPassword);
            }
            set
            {
                EncryptedPassword = SimpleAES.Encrypt(value);
            }
        }

        /// <summary>
        /// These three properties have no DataMember or ProtoMember attribute, so the DataContract
        /// and protobuf serializers do not transmit them.
        /// </summary>
        public ProtocolVersion ProtocolVersion { get; set; }
        public bool IsWindows { get; set; }
        public bool IgnoreAutoDiscovery { get; set; }

        public override void CopyFromClone(Host clone)
        {
            CHelper(clone, this);
        }

        public override Host Clone()
        {
            return new Host(this);
        }

        /// <summary>
        /// The settings objects are cloned rather than shared, and a null one on the source becomes
        /// a fresh default. As a result, the target never holds null settings and never aliases the
        /// source's settings.
        /// </summary>
        private void CHelper(Host source, Host target)
        {
            target.ID = source.ID;
            target.Description = source.Description;
            target.Hostname = source.Hostname;
            target.IsLocal = source.IsLocal;
            target.EncryptedPassword = source.EncryptedPassword;
            target.IsRemoteProxy = source.IsRemoteProxy;
            target.Enabled = source.Enabled;
            target.ProtocolVersion = source.ProtocolVersion;
            target.IsWindows = source.IsWindows;
            target.DiscoverySettings = source.DiscoverySettings != null ? source.DiscoverySettings.Clone() : new DiscoverySettings();
            target.RemoteProxySettings = source.RemoteProxySettings != null ? source.RemoteProxySettings.Clone() : new RemoteProxySettings();
            target.DisableFanPowerControl = source.DisableFanPowerControl;
        }

        /// <summary>
        /// Falls back to the normalized hostname when Description is null or empty. For example, an
        /// empty Description with Hostname "rig1" returns "rig1".
        /// </summary>
        public override string GetDescription()
        {
            if (!string.IsNullOrEmpty(Description))
            {
                return Description;
            }

            return GetHostnameNoDefaultPort();
        }

        public override bool CanRemove()
        {
            return !IsLocal;
        }

        /// <summary>
        /// Returns one host per distinct HostId, in the order each id is first seen. The id is
        /// recorded before the null check, so if the first miner for an id has no Host, later
        /// miners with that id are skipped and that id yields no entry.
        /// </summary>
        public static List<Host> GetHostsForMiners(List<ManagedMiner> minerList)
        {
            List<Host> hosts = new List<Host>();
            HashSet<int> hostIds = new HashSet<int>();

            foreach (ManagedMiner minerObj in minerList)
            {
                if (hostIds.Add(minerObj.HostId))
                {
                    if (minerObj.Host != null)
                    {
                        hosts.Add(minerObj.Host);
                    }
                }
            }

            return hosts;
        }

        /// <summary>
        /// A null Hostname returns an empty string. A hostname ending in ":" plus the management
        /// port is passed to NetHelper.RemovePortPart, while a hostname with any other port is
        /// returned as written.
        /// </summary>
        public string GetHostnameNoDefaultPort()
        {
            if (!string.IsNullOrEmpty(Hostname))
            {
                // few hostnames may contain default port explicitly - these should be converted to empty one, to avoid false positives
                if (Hostname.EndsWith(":" + ManagementConsts.PORT))
                {
                    return NetHelper.RemovePortPart(Hostname);
                }
            }

            return Hostname ?? string.Empty;
        }

        /// <summary>
        /// Trims the candidate and drops an explicit default port, then compares it
        /// case-insensitively with this host's normalized name. For example, " RIG1 " matches a
        /// stored "rig1". A null or empty candidate returns false, even when this host's own name
        /// is empty.
        /// </summary>
        public bool IsHostnameIdentical(string newHostname)
        {
            // we ignore case so we can compare Localhost with localhost
            if (!string.IsNullOrEmpty(newHostname))
            {
                newHostname = newHostname.Trim();
                if (newHostname.EndsWith(":" + ManagementConsts.PORT))
                {
                    newHostname = NetHelper.RemovePortPart(newHostname);
                }

                return newHostname.Equals(GetHostnameNoDefaultPort(), StringComparison.OrdinalIgnoreCase);
            }

            return false;
        }

        /// <summary>
        /// Cloud connection is decided only by ProtocolVersion being Version3.
        /// </summary>
        public bool IsCloudConnected()
        {
            return ProtocolVersion == ProtocolVersion.Version3;
        }
    }
}
