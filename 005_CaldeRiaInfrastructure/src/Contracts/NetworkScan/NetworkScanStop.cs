using System.Runtime.Serialization;
using ProtoBuf;

namespace CaldeRia.Infrastructure.Contracts.NetworkScan
{
    /// <summary>
    /// Encapsulates all arguments for a network scan stop. Stopped scans will be still reported as available, but the results won't be complete.
    /// </summary>
    [DataContract, ProtoContract]
    // ReSharper disable once InconsistentNaming
    public class NetworkScanStop
    {
        /// <summary>
        /// RequestId must match the RequestId of the NetworkScanStart being stopped.
        /// </summary>
        string requestId;
        /// <summary>
        /// HostId should match the host the matching start request was sent to when the scan is
        /// split across devices.
        /// </summary>
        int hostId;

        /// <summary>
        /// Gets or sets unique ID of originating scan request.
        /// </summary>
        [DataMember, ProtoMember(1)]
        public string RequestId { get => requestId; set => requestId = value; }

        /// <summary>
        /// Gets or sets optional host ID of where the scan should be executing. This allows parallellizing scan work across multiple devices.
        /// </summary>
        [DataMember, ProtoMember(2)]
        // ReSharper disable once InconsistentNaming
        public int HostId { get => hostId; set => hostId = value; }
    }
}
