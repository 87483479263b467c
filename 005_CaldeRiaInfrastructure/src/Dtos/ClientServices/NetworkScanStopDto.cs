/*
 * Protobuf message pairing a host ID with a network scan stop request. The tags 1 and 2, not the
 * property names, identify the fields on the wire, so changing a tag breaks existing data.
 */
using ProtoBuf;

namespace CaldeRia.Infrastructure.Dtos.ClientServices

{

    [ProtoContract]
    public sealed class NetworkScanStopDto
    {
        private  int _hostId;
        private  Contracts.NetworkScan.NetworkScanStop _networkScanStop;

        public NetworkScanStopDto()
        {

        }

        [ProtoMember(1)]
        public int HostId
        {
            get => _hostId;
            set => _hostId = value;
        }

        [ProtoMember(2)]
        public Contracts.NetworkScan.NetworkScanStop NetworkScanStop
        {
            get => _networkScanStop;
            set => _networkScanStop = value;
        }
    }
}
