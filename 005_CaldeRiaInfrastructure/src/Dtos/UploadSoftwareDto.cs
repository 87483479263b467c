/*
 * Protobuf message that carries a folder name, a list of FileContent items and a host id in fields
 * 1 to 3.
 */
namespace CaldeRia.Infrastructure.Dtos
{
    using System.Collections.Generic;
    using Contracts.System;
    using ProtoBuf;

    [ProtoContract]
    public class UploadSoftwareDto
    {
        private string folderName;
        /// <summary>
        /// No list is created by default, so FileContentList stays null unless it is set or filled
        /// during deserialization.
        /// </summary>
        private List<FileContent> fileContentList;
        private int hostId;

        public UploadSoftwareDto()
        { }

        [ProtoMember(1)]
        public string FolderName
        {
            get => folderName;
            set => folderName = value;
        }

        [ProtoMember(2)]
        public List<FileContent> FileContentList
        {
            get => fileContentList;
            set => fileContentList = value;
        }

        [ProtoMember(3)]
        public int HostId
        {
            get => hostId;
            set => hostId = value;
        }
    }
}
