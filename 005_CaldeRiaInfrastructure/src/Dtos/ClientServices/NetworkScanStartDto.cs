/*
 * Protobuf message pairing a host ID with a network scan start request. The tags 1 and 2, not the
 * property names, identify the fields on the wire, so changing a tag breaks existing data.
 */
using ProtoBuf;

namespace CaldeRia.Infrastructure.Dtos.ClientServices

{

    [ProtoContract]
    public sealed class NetworkScanStartDto
    {
        private  int _hostId;
        private  Contracts.NetworkScan.NetworkScanStart _networkScanStart;

        public NetworkScanStartDto()
        {

        }

        [ProtoMember(1)]
        public int HostId
        {
            get => _hostId;
            set => _hostId = value;
        }

        [ProtoMember(2)]
        public Contracts.NetworkScan.NetworkScanStart NetworkScanStart
        {
            get => _networkScanStart;
            set => _networkScanStart = value;
        }
    }
}
