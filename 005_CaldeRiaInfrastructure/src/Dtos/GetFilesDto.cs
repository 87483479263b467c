/*
 * Protobuf message that carries a path, a filter string, a flag for browsing uploaded software and
 * a host id in fields 1 to 4. None of the values is checked here.
 */
namespace CaldeRia.Infrastructure.Dtos
{
    using ProtoBuf;

    [ProtoContract]
    public class GetFilesDto
    {
        private string path;
        private string filters;
        private bool browseUploadedSoftware;
        private int hostId;

        public GetFilesDto()
        { }

        [ProtoMember(1)]
        public string Path
        {
            get => path;
            set => path = value;
        }

        /// <summary>
        /// Filters travels as one string, and this class neither splits it nor checks it.
        /// </summary>
        [ProtoMember(2)]
        public string Filters
        {
            get => filters;
            set => filters = value;
        }

        [ProtoMember(3)]
        public bool BrowseUploadedSoftware
        {
            get => browseUploadedSoftware;
            set => browseUploadedSoftware = value;
        }

        [ProtoMember(4)]
        public int HostId
        {
            get => hostId;
            set => hostId = value;
        }
    }
}
