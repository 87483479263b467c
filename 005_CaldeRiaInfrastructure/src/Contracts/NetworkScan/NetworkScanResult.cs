using System.Collections.Generic;
using ProtoBuf;
using System.Runtime.Serialization;
// ReSharper disable InconsistentNaming

namespace CaldeRia.Infrastructure.Contracts.NetworkScan
{
    /// <summary>
    /// Encapsulates results of network scan operation.
    /// </summary>
    [DataContract, ProtoContract]
    public class NetworkScanResult
    {
        /// <summary>
        /// Field numbers in ProtoMember must stay stable, because changing them breaks decoding of
        /// messages already serialized.
        /// </summary>
        string requestId;
        /// <summary>
        /// Percent of scan work done, reported as progress comes in. Nothing here clamps it to the
        /// 0 to 100 range.
        /// </summary>
        int percentCompleted;
        List<ScannedNetworkMiner> result;
        /// <summary>
        /// Addresses of miners whose API could not be reached. The list is separate from Result so
        /// the address can still be reported.
        /// </summary>
        List<string> disconnected;

        /// <summary>
        /// Gets or sets originating request ID.
        /// </summary>
        [DataMember, ProtoMember(1)]
        public string RequestId { get => requestId; set => requestId = value; }

        /// <summary>
        /// Gets or sets approximate percent of scan work completed.
        /// </summary>
        [DataMember, ProtoMember(2)]
        public int PercentCompleted { get => percentCompleted; set => percentCompleted = value; }

        /// <summary>
        /// Gets or sets results of the network scan.
        /// </summary>
        [DataMember, ProtoMember(3)]
        public List<ScannedNetworkMiner> Result { get => result; set => result = value; }

        /// <summary>
        /// Gets or sets list of disconnected miners - mainly to populate the address information for miners using miner engines that can't populate that information.
        /// </summary>
        [DataMember, ProtoMember(4)]
        public List<string> Disconnected { get => disconnected; set => disconnected = value; }
    }
}
