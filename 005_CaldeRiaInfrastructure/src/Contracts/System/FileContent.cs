/*
 * Pairs a file name with its raw bytes so one file can travel through DataContract or protobuf-net
 * serialization.
 */
namespace CaldeRia.Infrastructure.Contracts.System
{
    using global::System.Runtime.Serialization;

    using ProtoBuf;

    [DataContract()]
    [ProtoContract()]
    public class FileContent
    {
        private string _name;
        private byte[] _data;

        public FileContent()
        {
        }

        /// <summary>
        /// Sets only the name, leaving Data null until it is assigned. Readers must allow for a
        /// named entry with no contents.
        /// </summary>
        public FileContent(string name)
        {
            Name = name;
        }

        [DataMember()]
        [ProtoMember(1)]
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        [DataMember()]
        [ProtoMember(2)]
        public byte[] Data
        {
            get { return _data; }
            set { _data = value; }
        }
    }
}
