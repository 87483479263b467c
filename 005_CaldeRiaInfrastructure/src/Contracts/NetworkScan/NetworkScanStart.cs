using System.Runtime.Serialization;
using ProtoBuf;
// ReSharper disable InconsistentNaming

namespace CaldeRia.Infrastructure.Contracts.NetworkScan
{
    /// <summary>
    /// Encapsulates all arguments for a network scan start.
    /// </summary>
    [DataContract, ProtoContract]
    public class NetworkScanStart
    {
        /// <summary>
        /// Backing fields for the request. The ProtoMember numbers 1 to 7 on the properties form
        /// the wire contract, so keep them unchanged.
        /// </summary>
        string requestId;
        ScanSettings scanSettings;
        string startAddress;
        string endAddress;
        /// <summary>
        /// StartPort and EndPort bound the port range given to this host. They are plain ints, with
        /// no check here that start does not exceed end.
        /// </summary>
        int startPort;
        int endPort;
        /// <summary>
        /// Zero is the default when HostId is not set. This class gives zero no special meaning
        /// beyond that.
        /// </summary>
        int hostId;

        /// <summary>
        /// Gets or sets unique ID of this request.
        /// </summary>
        [DataMember, ProtoMember(1)]
        public string RequestId { get => requestId; set => requestId = value; }

        /// <summary>
        /// Gets or sets settings for the network scan.
        /// </summary>
        [DataMember, ProtoMember(2)]
        public ScanSettings ScanSettings { get => scanSettings; set => scanSettings = value; }

        /// <summary>
        /// Gets or sets network scan start address in IPv4 format.
        /// </summary>
        [DataMember, ProtoMember(3)]
        public string StartAddress { get => startAddress; set => startAddress = value; }

        /// <summary>
        /// Gets or sets network scan end address in IPv4 format.
        /// </summary>
        [DataMember, ProtoMember(4)]
        public string EndAddress { get => endAddress; set => endAddress = value; }

        /// <summary>
        /// Gets or sets scan run start port.
        /// </summary>
        [DataMember, ProtoMember(5)]
        public int StartPort { get => startPort; set => startPort = value; }

        /// <summary>
        /// Gets or sets scan run end port. Used when parallelizing port range scan across multiple devices.
        /// </summary>
        [DataMember, ProtoMember(6)]
        public int EndPort { get => endPort; set => endPort = value; }

        /// <summary>
        /// Gets or sets optional host ID of where the scan should execute. This allows parallellizing scan work across multiple devices.
        /// </summary>
        [DataMember, ProtoMember(7)]
        public int HostId { get => hostId; set => hostId = value; }
    }

}
