using ProtoBuf;
using System;
using System.Runtime.Serialization;

namespace CaldeRia.Infrastructure.Contracts.Settings
{
    /// <summary>
    /// Web login for an external miner; the password is kept as given in the stored settings.
    /// </summary>
    [Serializable]
    [DataContract]
    [ProtoContract]
    public class ExternalMinerSettings
    {
        [DataMember, ProtoMember(1)]
        public string WebUsername { get; set; }

        [DataMember, ProtoMember(2)]
        public string WebPassword { get; set; }
    }
}
