/*
 * Wraps one block of log bytes as a single-member message for DataContract or protobuf-net
 * transfer.
 */
namespace CaldeRia.Infrastructure.Contracts.System
{
    using global::System.Runtime.Serialization;

    using ProtoBuf;

    [DataContract()]
    [ProtoContract()]
    public class ServiceLog
    {
        private byte[] _logData;

        public ServiceLog()
        {
        }

        /// <summary>
        /// Bytes pass through unchanged, with no encoding or size limit applied here. The value is
        /// null when never assigned.
        /// </summary>
        [DataMember()]
        [ProtoMember(1)]
        public byte[] LogData
        {
            get { return _logData; }
            set { _logData = value; }
        }
    }
}
