using System.Runtime.Serialization;
using ProtoBuf;
using CaldeRia.Infrastructure.Contracts.Miner;


namespace CaldeRia.Infrastructure.Contracts.NetworkScan
{

    /// <summary>
    /// Encapsulates a set of settings for a network scan.
    /// </summary>
    [DataContract, ProtoContract]
    public class ScanSettings
    {
        /// <summary>
        /// Backing fields. The settings travel inside NetworkScanStart as field 2, so their
        /// ProtoMember numbers are part of the same wire contract.
        /// </summary>
        int timeoutSeconds;
        string engineType;
        /// <summary>
        /// When true, hosts are pinged before their API is queried.
        /// </summary>
        bool pingFirst;
        /// <summary>
        /// When true, hosts whose API did not answer are still reported with their address. This is
        /// usually kept off to limit false positives.
        /// </summary>
        bool includeDisconnectedApi;
        NetworkScanAddMode addMode;
        /// <summary>
        /// Used only for Antminer scanning, to narrow the kind of hardware expected.
        /// </summary>
        AsicHardwareType asicHardware;

        /// <summary>
        /// Gets or sets API request timeout in seconds.
        /// </summary>
        [DataMember, ProtoMember(1)]
        public int TimeoutSeconds { get => timeoutSeconds; set => timeoutSeconds = value; }

        /// <summary>
        /// Gets or sets miner engine type to use when querying the endpoints.
        /// </summary>
        [DataMember, ProtoMember(2)]
        public string EngineType { get => engineType; set => engineType = value; }

        /// <summary>
        /// Gets or sets a value indicating whether miners should be pinged before querying the host.
        /// </summary>
        [DataMember, ProtoMember(3)]
        public bool PingFirst { get => pingFirst; set => pingFirst = value; }

        /// <summary>
        /// Gets or sets a value indicating whether inaccessible miner APIs should be included in the scan results (address would be populated).
        /// Typically, this would be turned off to avoid flooding user with false positive results.
        /// </summary>
        [DataMember, ProtoMember(4)]
        public bool IncludeDisconnectedApi { get => includeDisconnectedApi; set => includeDisconnectedApi = value; }

        /// <summary>
        /// Gets or sets a value indicating how found miners should be addressed if creating new miner instances.
        /// </summary>
        [DataMember, ProtoMember(5)]
        public NetworkScanAddMode AddMode { get => addMode; set => addMode = value; }

        /// <summary>
        /// Gets or sets a type of hardware that may be found when performing Antminer scanning.
        /// </summary>
        [DataMember, ProtoMember(6)]
        public AsicHardwareType AsicHardware { get => asicHardware; set => asicHardware = value; }
    }
}
