/*
 * Describes one file-system item by its FileEntryType, name and path for DataContract or
 * protobuf-net transfer. It does no file access of its own.
 */
namespace CaldeRia.Infrastructure.Contracts.System
{
    using global::System.Runtime.Serialization;
    using ProtoBuf;

    [DataContract()]
    [ProtoContract()]
    public class FileEntry
    {
        private FileEntryType _type;
        private string _name;
        private string _path;

        public FileEntry()
        {
        }

        /// <summary>
        /// Assigns through the properties rather than the fields. The parameterless constructor
        /// above leaves Type at its default and Name and Path null.
        /// </summary>
        public FileEntry(FileEntryType type, string name, string path)
        {
            Type = type;
            Name = name;
            Path = path;
        }

        [DataMember()]
        [ProtoMember(1)]
        public FileEntryType Type
        {
            get { return _type; }
            set { _type = value; }
        }

        [DataMember()]
        [ProtoMember(2)]
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        [DataMember()]
        [ProtoMember(3)]
        public string Path
        {
            get { return _path; }
            set { _path = value; }
        }
    }
}
