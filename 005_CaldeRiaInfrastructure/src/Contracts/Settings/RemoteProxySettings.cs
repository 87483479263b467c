/*
 * Holds the web proxy switch and port plus failover and restore options, with WebPort defaulting
 * to CommonConstants.RemoteWebProxy.Port. Clone copies all eight properties into a new instance.
 */
using CaldeRia.Infrastructure.Entities;
using ProtoBuf;
using System;
using System.Runtime.Serialization;

namespace CaldeRia.Infrastructure.Contracts.Settings
{
    [Serializable]
    [DataContract]
    [ProtoContract]
    public class RemoteProxySettings
    {
        public RemoteProxySettings()
        {
            WebPort = CommonConstants.RemoteWebProxy.Port;
        }

        [DataMember]
        [ProtoMember(1)]
        public bool EnableWebProxy { get; set; }

        [DataMember]
        [ProtoMember(2)]
        public int WebPort { get; set; }

        /// <summary>
        /// The failover and restore properties carry no DataMember or ProtoMember attribute, so
        /// DataContract and protobuf serialization leave them out and a deserialized instance holds
        /// false or zero for them; only Clone carries them over.
        /// </summary>
        public bool UseFailover { get; set; }
        public int FailoverProxyId { get; set; }
        public bool FailoverUseRule { get; set; }
        public int FailoverRuleId { get; set; }
        public bool RestoreUseRule { get; set; }
        public int RestoreRuleId { get; set; }

        public RemoteProxySettings Clone()
        {
            return new RemoteProxySettings
            {
                EnableWebProxy = EnableWebProxy,
                WebPort = WebPort,
                UseFailover = UseFailover,
                FailoverProxyId = FailoverProxyId,
                FailoverUseRule = FailoverUseRule,
                FailoverRuleId = FailoverRuleId,
                RestoreUseRule = RestoreUseRule,
                RestoreRuleId = RestoreRuleId
            };
        }
    }
}
